namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the animation when the panel is enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// EnableThenPlay turns the target on before starting it.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
