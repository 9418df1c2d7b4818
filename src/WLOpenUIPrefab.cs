/*
 * Gives button events methods that open a UI prefab through WLUITools.OpenPrefab, always passing
 * the serialized m_once, m_relayDepth and m_depth. Variants ending in 2 take an explicit parent;
 * the others pass null. VH variants choose the portrait or landscape prefab using the
 * WLResolutionSettings found in Start, so they depend on Start having run. Toggle variants close
 * an instance that is already open through its WLToggleClose, or open a new one when none is
 * found.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Open UI Prefab")]
public class WLOpenUIPrefab : MonoBehaviour {
	[SerializeField]
	private bool m_once = true;

	[SerializeField]
	private int m_depth = 0;
	[SerializeField]
	private bool m_relayDepth = false;

	/// <summary>
	/// Looked up once in Start. IsPortrait is read at each call, so orientation is checked when the
	/// method runs.
	/// </summary>
	private WLResolutionSettings m_wlResoSetting = null;

	// Use this for initialization
	void Start () {
		m_wlResoSetting = WLUITools.FindResolutionSettings();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// プレハブを開く
	/// </summary>
	/// <param name="prefab"></param>
	public void OpenPrefab(GameObject prefab) {
		// Passes a null parent, leaving the placement to WLUITools.OpenPrefab.
		WLUITools.OpenPrefab(null, prefab, m_once, m_relayDepth, m_depth);
	}
	public void OpenPrefab2(GameObject parent, GameObject prefab) {
		WLUITools.OpenPrefab(parent, prefab, m_once, m_relayDepth, m_depth);
	}
	public void OpenPrefabVH(GameObject prefabV, GameObject prefabH) {
		if(m_wlResoSetting.IsPortrait)
		{
			WLUITools.OpenPrefab(null, prefabV, m_once, m_relayDepth, m_depth);
		}
		else
		{
			WLUITools.OpenPrefab(null, prefabH, m_once, m_relayDepth, m_depth);
		}
	}
	public void OpenPrefabVH2(GameObject parent, GameObject prefabV, GameObject prefabH) {
		if(m_wlResoSetting.IsPortrait)
		{
			WLUITools.OpenPrefab(parent, prefabV, m_once, m_relayDepth, m_depth);
		}
		else
		{
			WLUITools.OpenPrefab(parent, prefabH, m_once, m_relayDepth, m_depth);
		}
	}
	public void TogglePrefab(GameObject prefab) {
		// If an open instance has no WLToggleClose, it stays open and no new one is opened.
		GameObject childobj = WLUITools.GetOpenedPrefab(null, prefab);
		if(childobj != null)
		{
			WLToggleClose close = childobj.GetComponent<WLToggleClose>();
			if(close != null)
			{
				// Closing goes through the instance's CloseButton, so the same delegates and tween
				// run as for a manual close.
				close.OnCloseButton();
			}
		}
		else
		{
			WLUITools.OpenPrefab(null, prefab, m_once, m_relayDepth, m_depth);
		}
	}
	public void TogglePrefab2(GameObject parent, GameObject prefab) {
		GameObject childobj = WLUITools.GetOpenedPrefab(parent, prefab);
		if(childobj != null)
		{
			WLToggleClose close = childobj.GetComponent<WLToggleClose>();
			if(close != null)
			{
				close.OnCloseButton();
			}
		}
		else
		{
			WLUITools.OpenPrefab(parent, prefab, m_once, m_relayDepth, m_depth);
		}
	}
	/// <summary>
	/// Only the prefab for the current orientation is looked up, so an instance opened in the other
	/// orientation is left alone.
	/// </summary>
	public void TogglePrefabVH(GameObject prefabV, GameObject prefabH) {
		if(m_wlResoSetting.IsPortrait)
		{
			GameObject childobj = WLUITools.GetOpenedPrefab(null, prefabV);
			if(childobj != null)
			{
				WLToggleClose close = childobj.GetComponent<WLToggleClose>();
				if(close != null)
				{
					close.OnCloseButton();
				}
			}
			else
			{
				WLUITools.OpenPrefab(null, prefabV, m_once, m_relayDepth, m_depth);
			}
		}
		else
		{
			GameObject childobj = WLUITools.GetOpenedPrefab(null, prefabH);
			if(childobj != null)
			{
				WLToggleClose close = childobj.GetComponent<WLToggleClose>();
				if(close != null)
				{
					close.OnCloseButton();
				}
			}
			else
			{
				WLUITools.OpenPrefab(null, prefabH, m_once, m_relayDepth, m_depth);
			}
		}
	}
	public void TogglePrefabVH2(GameObject parent, GameObject prefabV, GameObject prefabH) {
		if(m_wlResoSetting.IsPortrait)
		{
			GameObject childobj = WLUITools.GetOpenedPrefab(parent, prefabV);
			if(childobj != null)
			{
				WLToggleClose close = childobj.GetComponent<WLToggleClose>();
				if(close != null)
				{
					close.OnCloseButton();
				}
			}
			else
			{
				WLUITools.OpenPrefab(parent, prefabV, m_once, m_relayDepth, m_depth);
			}
		}
		else
		{
			GameObject childobj = WLUITools.GetOpenedPrefab(parent, prefabH);
			if(childobj != null)
			{
				WLToggleClose close = childobj.GetComponent<WLToggleClose>();
				if(close != null)
				{
					close.OnCloseButton();
				}
			}
			else
			{
				WLUITools.OpenPrefab(parent, prefabH, m_once, m_relayDepth, m_depth);
			}
		}
	}
}
