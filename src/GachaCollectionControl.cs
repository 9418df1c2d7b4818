//
// GachaCollectionControl プラグイン.
//
using UnityEngine;

/// <summary>
/// プラグイン.
/// </summary>
public class GachaCollectionControl : MonoBehaviour
{
	/// <summary>子供の初期化用.</summary>
	private UIGrid		m_childGrid = null;

	/// <summary>一番上.</summary>
	Vector3		m_topPos = new Vector3 (0f, 0f, 0f);

	public void Awake()
	{
		// The first child grid holds the icons that ClearCollectionList destroys.
		m_childGrid = this.gameObject.GetComponentInChildren<UIGrid> ();
		UIPanel uiPanel = this.gameObject.GetComponent<UIPanel> ();
		// TopPos lies half the panel's clip height above the panel. Example: at y 0 with a clip
		// height 400, it is y 200. Without a panel it stays at the origin.
		if (uiPanel != null) {
			// ぎりぎりにしないで、少し上を最大に見せとく.
			m_topPos = new Vector3 (transform.localPosition.x, transform.localPosition.y + (uiPanel.baseClipRegion.z / 2f), transform.localPosition.z);
		}
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>上の位置.</summary>
	public Vector3	TopPos { get { return m_topPos; } }

	/// <summary>リストをクリアする.</summary>
	public void ClearCollectionList()
	{
		if (m_childGrid != null) {
			// Only the grid's children are destroyed; the grid itself stays.
			WLUITools.DestroyAllChild(m_childGrid.gameObject);
		}
	}
}
