/*
 * On Start, replaces this object's UILabel text with the locale message keyed by the label's name,
 * passing the current text as the second argument. With m_recursive set, it repeats this for every
 * descendant, depth first.
 */
using UnityEngine;

/// <summary>
/// ローカル対応用Label制御クラス
/// </summary>
[AddComponentMenu("WLUI/Interaction/Locale Label Text")]
public class WLLocaleLabelText : MonoBehaviour {
	/// <summary>
	/// Read only once, in Start.
	/// </summary>
	public bool m_recursive = false;
	// Use this for initialization
	void Start () {
		SetLabel(gameObject, m_recursive);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void SetLabel(GameObject obj, bool recursive) {
		if (obj == null) return;

		UILabel label = obj.GetComponent<UILabel>();
		if (label != null) {
			// The object's name is the lookup key. The text currently shown goes to
			// GetLocaleMessage as its second argument.
			label.text = WLUITools.GetLocaleMessage(label.name, label.text);
		}

		if(!recursive) return;

		for(int i = 0; i < obj.transform.GetChildCount(); i++)
		{
			Transform trans = obj.transform.GetChild(i);
			SetLabel(trans.gameObject, recursive);
		}
	}
}
