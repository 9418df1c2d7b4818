using UnityEngine;

[AddComponentMenu("WLUI/Interaction/UI Depth")]
public class WLUIDepth : MonoBehaviour {
	/// <summary>
	/// Plain data holder. Nothing in this component reads or applies the value.
	/// </summary>
	public int depth;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
