namespace wrap
{
	// ModeCharaSel2.4.cs の別名指定でのみ参照される (メンバーの使用なし)
	public static class Array
	{
	}
}
