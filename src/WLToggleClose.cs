/*
 * Closes its object as if its child named CloseButton had been pressed: it runs that button's
 * onClick delegates and plays its UIPlayTween forward. Does nothing when no such child exists.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Toggle Close")]
public class WLToggleClose : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnCloseButton()
	{
		GameObject closeButton = WLUITools.FindChild(gameObject, "CloseButton");
		if(closeButton != null)
		{

			UIButton button = closeButton.GetComponent<UIButton>();
			if(button != null)
			{
				EventDelegate.Execute(button.onClick);
			}
			UIPlayTween playTween = closeButton.GetComponent<UIPlayTween>();
			if(playTween != null)
			{
				playTween.Play(true);
			}
		}
	}
}
