namespace misaRex
{
	/// <summary>行動コマンド (0x20289000 など) に付ける番号.</summary>
	public class wlActionCommand
	{
		public enum COMMAND_INDEX
		{
			VOICE,
			GUILD_CHAT,
		}
	}
}
