using UnityEngine;

/// <summary>
/// Scroll view of a WLUIVrWrapContent list, on the GameObject of the clipping panel. Drags that
/// its items pass on move the panel along one axis; after a release it coasts (Momentum) and then
/// re-centres through a WLUIVrCenterOnChild below it.
/// </summary>
[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("WLUI/Interaction/VR Scroll View")]
public class WLUIVrScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring
	}

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	// The wrapped list has no ends, so nothing here restricts it; the wrap content clears it.
	public bool restrictWithinPanel = true;
	// Set when every item fits: drags are then ignored.
	public bool disableDragMove = false;
	public UIProgressBar scrollBar;

	UIPanel mPanel;
	Vector3 mStartPos;
	Vector2 mStartClip;
	Vector3 mMomentum;
	bool mPressed;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	void Awake()
	{
		mStartPos = transform.localPosition;
		mStartClip = panel.clipOffset;
	}

	/// <summary>
	/// Moves the content by a local offset; the clip region stays where it is on screen.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset -= (Vector2)relative;
		if (panel.onClipMove != null) panel.onClipMove(panel);
	}

	public void ResetPosition()
	{
		mMomentum = Vector3.zero;
		transform.localPosition = mStartPos;
		panel.clipOffset = mStartClip;
		if (panel.onClipMove != null) panel.onClipMove(panel);
	}

	public void ResetScrollbars(bool visible)
	{
		if (scrollBar == null) return;
		scrollBar.value = 0f;
		NGUITools.SetActive(scrollBar.gameObject, visible);
	}

	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed) mMomentum = Vector3.zero;
	}

	/// <summary>
	/// A drag of the given screen pixels, kept to the movement axis.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (disableDragMove) return;
		Vector3 d = delta;
		if (movement == Movement.Horizontal) d.y = 0f;
		else if (movement == Movement.Vertical) d.x = 0f;
		mMomentum = d / Mathf.Max(RealTime.deltaTime, 0.001f);
		MoveRelative(d);
	}

	void LateUpdate()
	{
		if (mPressed || mMomentum == Vector3.zero) return;
		float dt = RealTime.deltaTime;
		if (dragEffect != DragEffect.None && mMomentum.magnitude > 20f)
		{
			// Coasting speed falls to a third about every 0.14 s.
			MoveRelative(mMomentum * dt);
			mMomentum *= Mathf.Exp(-8f * dt);
			return;
		}
		mMomentum = Vector3.zero;
		WLUIVrCenterOnChild center = GetComponentInChildren<WLUIVrCenterOnChild>();
		if (center != null) center.Recenter();
	}
}
