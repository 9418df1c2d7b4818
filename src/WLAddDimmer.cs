/*
 * On Start, opens the dimmer prefab under this object's parent and sets its depth below this
 * object's own depth. Destroying this component also destroys the dimmer.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Add Dimmer")]
public class WLAddDimmer : MonoBehaviour {
	[SerializeField]
	private GameObject m_dimmerPrefab;

	private GameObject m_dimmer = null;
	public GameObject dimmer {
		get {
			return m_dimmer;
		}
	}
	// Use this for initialization
	void Start () {
		if (m_dimmerPrefab != null) {
			// Needs this object to have a parent; the dimmer becomes its sibling.
			GameObject parent = gameObject.transform.parent.gameObject;
			m_dimmer = WLUITools.OpenPrefab(parent, m_dimmerPrefab, false, false, 0);

			int spewdepth = WLUITools.GetMaxDepth(m_dimmer);
			// Keeps the offset at least 1. For example, own depth 10 and max 3 gives 7, and max 0
			// gives 9.
			if (spewdepth <=0) spewdepth = 1;

			WLUITools.SetDepth(m_dimmer, WLUITools.GetDepth(gameObject)-spewdepth);
		}
	}

	void OnDestroy() {
		if (m_dimmer != null) {
			GameObject.Destroy(m_dimmer);
			m_dimmer = null;
		}
	}
}
