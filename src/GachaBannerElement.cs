//
// ガチャバナーボタン
//
using UnityEngine;

/// <summary>
/// ガチャバナーボタン
/// </summary>
public class GachaBannerElement : MonoBehaviour
{
	/// <summary>インデックス番号(参照しやすくするためにあえて確保している)</summary>
	public int	m_index = 0;
	/// <summary>ＩＤ(UI上見なくてすむようにメモリ確保してある).</summary>
	public int	m_id = 0;

	/// <summary>親.</summary>
	private GachaPopupBannerList m_popupBannerList;

	// Setup
	void SetupCache()
	{
		// The parent list is looked up only on the first click and then cached.
		if (m_popupBannerList != null) return;
		
		m_popupBannerList = NGUITools.FindInParents<GachaPopupBannerList>(gameObject) as GachaPopupBannerList;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// クリックされたとき.
	/// </summary>
	void OnClick()
	{
		SetupCache ();

		if(m_popupBannerList != null)
		{
			// The parent finds out which banner was clicked from the GameObject it is passed.
			m_popupBannerList.OnListClick (gameObject);
		}
	}
}
