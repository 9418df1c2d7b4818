//
// ガチャ情報バナーリストコントロール.
//
using UnityEngine;

/// <summary>
/// ガチャ情報バナーリストコントロール.
/// </summary>
public class GachaInfoBannerList : MonoBehaviour
{
	/// <summary>子供の初期化用.</summary>
	private UIGrid		m_childGrid = null;

	void Awake()
	{
		// The first child grid holds the banners that ClearBannerList destroys.
		m_childGrid = this.gameObject.GetComponentInChildren<UIGrid> ();
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start ()
	{
	
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update ()
	{
	
	}

	/// <summary>リストをクリアする.</summary>
	public void ClearBannerList()
	{
		if (m_childGrid != null) {
			// Only the grid's children are destroyed, leaving the grid ready for new banners.
			WLUITools.DestroyAllChild(m_childGrid.gameObject);
		}
	}
}
