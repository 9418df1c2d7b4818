//
// 現在のバナー表示コントロール.
//
using ixsavioGacha;
using misaRex;
using UnityEngine;
/// <summary>
/// 現在のバナー表示コントロール.
/// </summary>
public class GachaCurrentBanner : MonoBehaviour
{
	/// <summary>
	/// バナーリスト.
	/// </summary>
	[SerializeField]
	private	GameObject	m_popupBannerList;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// クリックされた時.
	/// </summary>
	void OnClick()
	{
		Debug.Log ("OnClick");
		if (m_popupBannerList != null) {
			// Each click toggles the banner picker between shown and hidden.
			bool active = !m_popupBannerList.activeSelf;
			m_popupBannerList.SetActive(active);
		}
	}
}
