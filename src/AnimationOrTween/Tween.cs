using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// What to do when the tweener has finished.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// The sign follows Direction: 1 means forward and -1 means reverse.
	/// </summary>
	DisableAfterForward = 1,
	DoNotDisable = 0,
	DisableAfterReverse = -1,
}

/// <summary>
/// Event that starts the tween.
/// </summary>

public enum Trigger
{
	/// <summary>
	/// The True and False variants fire on only one state of the matching event.
	/// </summary>
	OnClick = 0,
	OnHover = 1,
	OnPress = 2,
	OnHoverTrue = 3,
	OnHoverFalse = 4,
	OnPressTrue = 5,
	OnPressFalse = 6,
	OnActivate = 7,
	OnActivateTrue = 8,
	OnActivateFalse = 9,
	OnDoubleClick = 10,
	OnSelect = 11,
	OnSelectTrue = 12,
	OnSelectFalse = 13,
}
}
