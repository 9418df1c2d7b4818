/*
 * On Start, reads this object's depth from WLUITools and passes it back to WLUITools.AddDepthChild
 * for the same object.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Add Depth")]
public class WLAddDepth : MonoBehaviour {
	// Use this for initialization
	void Start () {
		AddDepthChild();
	}

	public void AddDepthChild()
	{
		int dp = WLUITools.GetDepth(gameObject);

		WLUITools.AddDepthChild(gameObject, dp);
	}
}
