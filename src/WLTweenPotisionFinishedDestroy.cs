/*
 * Destroys the passed object only when its TweenPosition has left it at the from position. A tween
 * that ends at the to position keeps the object, and one that ends back at from removes it.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Tween Potison Finished Destroy")]
public class WLTweenPotisionFinishedDestroy : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnFinishedDestroy(GameObject tmp)
	{
		Debug.Log("OnFinishedDestroy Name:" + tmp.name);
		TweenPosition tpos = tmp.GetComponent<TweenPosition>();
		if(tpos != null) 	
		{

			// Unity's Vector3 equality compares within a small tolerance, so exact float matches
			// are not needed.
			if(tmp.transform.localPosition == tpos.from)
			{
				Debug.Log("OnFinishedDestroy from Name:" + tmp.name);
				Destroy(tmp);
			}
		}
	}
	

}
