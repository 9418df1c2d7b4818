namespace TJL
{
	/// <summary>
	/// ITJL.getState() の値 (ITJL.STATE からも引ける), 接続種別とエラー理由.
	/// </summary>
	public abstract class ITJLState
	{
		public const int CONNECTING = 1;
		/// <summary>接続していない (初期状態, close/cleanup の後). 再接続を待つ側はこの値を待つ.</summary>
		public const int CLOSED = 2;
		public const int CONNECTED = 3;
		public const int ERROR = 4;

		public enum NET_TYPE
		{
			NONE,
			TCP,
			HTTP,
		}

		public enum ERROR_REASON
		{
			NONE,
			CONNECT,
			SEND,
			RECV,
			DISCONNECT,
		}
	}
}
