namespace misaRex
{
	using util;
	using String = wrap.String;

	/// <summary>
	/// 番号で引く Web ページ. 設定のゲームサーバー (BootOption) の /web/番号 に置く.
	/// </summary>
	public static partial class IXSAVIO_url
	{
		/// <summary>体験版終了の案内 (21) など. 韓国版ストアは 44.</summary>
		public const int URL_TSTORE = 44;

		public static String getUrl(int index)
		{
			return new String("http://" + BootOption.getServerHost() + ":" + BootOption.getDefaultStartTCPPort() + "/web/" + index);
		}
	}
}
