namespace drawLib
{
	/// <summary>
	/// 描画の層. 値はその層の基準 priority.
	/// </summary>
	public enum FORM_INDEX
	{
		VIEW_CENTER = 3000,
	}
}
