// Small replacement for the NGUI library, written for this project: plays the tweens of a target (of one tween group) on a click or on Play,
// and when they have all finished, may deactivate the target and fires onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool includeChildren;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	readonly List<UITweener> mPlaying = new List<UITweener>();
	Direction mLastDirection;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Play(true);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
				return;
			NGUITools.SetActive(go, true);
		}
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		int dir = forward ? (int)playDirection : -(int)playDirection;
		mPlaying.Clear();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup)
				continue;
			if (resetOnPlay)
				tw.ResetToBeginning();
			if (dir == 0)
				tw.Toggle();
			else
				tw.Play(dir > 0);
			mPlaying.Add(tw);
		}
		mLastDirection = mPlaying.Count > 0 ? mPlaying[0].direction : Direction.Forward;
	}

	void Update()
	{
		if (mPlaying.Count == 0 || mPlaying.Exists(tw => tw != null && tw.enabled))
			return;
		mPlaying.Clear();
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (disableWhenFinished != DisableCondition.DoNotDisable && (int)disableWhenFinished == (int)mLastDirection)
			NGUITools.SetActive(go, false);
		EventDelegate.Execute(onFinished);
	}
}
