// Small replacement for the NGUI library, written for this project: an on/off toggle; toggles sharing a group number other than 0 are exclusive.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows its state by setting the active sprite's alpha to 1 or 0 at once, unlike NGUI, which fades
/// it with a short tween unless instantTween is set.
/// </summary>
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> s_active = new List<UIToggle>();
	public static UIToggle current;
	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue, mInitialised;

	public bool value
	{
		get { return mInitialised ? mValue : startsActive; }
		set
		{
			if (mInitialised)
				Set(value);
			else
				startsActive = value;
		}
	}

	void Awake()
	{
		if (!mInitialised)
		{
			mInitialised = true;
			mValue = startsActive;
			ShowState();
		}
	}

	void OnEnable() { s_active.Add(this); }
	void OnDisable() { s_active.Remove(this); }

	void ShowState()
	{
		if (activeSprite != null)
			activeSprite.alpha = mValue ? 1f : 0f;
	}

	void Set(bool state)
	{
		if (mValue == state)
			return;
		if (state && group != 0)
			foreach (UIToggle other in s_active.ToArray())
				if (other != this && other.group == group && other.mValue)
					other.Set(false);
		mValue = state;
		ShowState();
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}

	void OnClick()
	{
		if (!enabled || (group != 0 && mValue && !optionCanBeNone))
			return;
		value = !mValue;
	}
}
