namespace AnimationOrTween
{
/// <summary>
/// Tween direction determines which way will the tweener move the object by default.
/// </summary>

public enum Direction
{
	/// <summary>
	/// Toggle plays opposite to the last direction played.
	/// </summary>
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}
}
