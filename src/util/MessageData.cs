/*
 * Names for message-table numbers passed to Util.getGameMessage. Each value equals the number in
 * its name, and an unknown number yields an empty string.
 */
namespace util
{
	/// <summary>
	/// メッセージ表 (Util.getGameMessage) の番号に付けた名前. EMG はエラー, GMG は案内.
	/// </summary>
	public static class MessageData
	{
		public const int GMG_1501_CHANGE_NEWNAME = 1501;
		public const int GMG_1502_TIMEOUT = 1502;
		public const int GMG_1503_CHARACREATE = 1503;
		public const int GMG_1556_LOAD_PLEAWAIT = 1556;
		public const int EMG_G1563_CONNECT_ERROR = 1563;
		public const int EMG_G1564_SELECT_ERROR = 1564;
		public const int EMG_G1565_CHANGE_ERROR = 1565;
		public const int EMG_G1566_CREATE_ERROR = 1566;
		public const int EMG_G1572 = 1572;
		public const int GMG_1578_CONFDELETE2 = 1578;
	}
}
