// Small replacement for the NGUI library, written for this project: a clickable button; a click runs onClick, and its state colours its widget.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colours its widget at once from the enabled and pressed states, and runs onClick with current
/// set to itself. Unlike NGUI, which tweens the colour over a short duration and uses the hover
/// colour on mouse over, this stub never reads hover.
/// </summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mEnabled = true;
	Color mDefaultColor;
	bool mHasDefault, mPressed;

	void Awake() { _ = defaultColor; }

	UIWidget target
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponent<UIWidget>();
		}
	}

	public Color defaultColor
	{
		get
		{
			if (!mHasDefault)
			{
				UIWidget w = target;
				mDefaultColor = w != null ? w.color : Color.white;
				mHasDefault = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mHasDefault = true;
			UpdateColor();
		}
	}

	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set
		{
			if (mEnabled == value)
				return;
			_ = defaultColor;
			mEnabled = value;
			UpdateColor();
		}
	}

	void UpdateColor()
	{
		UIWidget w = target;
		if (w != null)
			w.color = !isEnabled ? disabledColor : mPressed ? pressed : defaultColor;
	}

	void OnPress(bool isPressed)
	{
		if (!isEnabled)
			return;
		_ = defaultColor;
		mPressed = isPressed;
		UpdateColor();
	}

	void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}
