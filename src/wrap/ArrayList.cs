namespace wrap
{
	// ModeCharaSel2.DrawAndResults.cs の別名指定でのみ参照される (メンバーの使用なし)
	public class ArrayList
	{
	}
}
