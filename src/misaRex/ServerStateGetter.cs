/*
 * Fetches the server list with a blocking HTTP GET and parses the binary body into ServerInfo
 * entries. The stored array is replaced only after the whole body has parsed. Callers read entries
 * by index after load, and an out-of-range index returns null.
 */
namespace misaRex
{
	using System;
	using System.Net.Http;
	using util;
	using wl3d;
	using String = wrap.String;

	/// <summary>
	/// サーバー一覧. 設定のホストとポートへ HTTP GET /serverlist で取りに行く.
	/// 本体: int32 件数, 件数分の (文字列 ID, 名前, 接続先 URI, 説明; int32 チャットモード, 混雑 %, 状態, ワールド,
	/// チャンネル, 接続 GS, トークン; int8 満員).
	/// </summary>
	public class ServerStateGetter
	{
		public const string PATH = "serverlist";
		/// <summary>
		/// Applies to the whole request; a server slower than this makes load return false.
		/// </summary>
		private const int TIMEOUT_MS = 3000;
		/// <summary>
		/// Starts empty, so getServerTotal is 0 before the first successful load.
		/// </summary>
		private ServerInfo[] m_serverList = new ServerInfo[0];

		public class ServerInfo
		{
			public String m_serverId;
			public String m_serverName;
			public String m_base_uri;
			public String m_hint;
			public int m_chatMode;
			/// <summary>混雑 (0-100 %).</summary>
			public int m_ppct;
			/// <summary>0 正常, 1 制限 (軽), 2 制限 (多).</summary>
			public int m_state;
			public int m_worldId;
			public int m_channelId;
			public int m_connectGsId;
			public int m_tokken;
			public bool m_overChannelPnum;
		}

		public int getServerTotal()
		{
			return m_serverList.Length;
		}

		public ServerInfo getServerInfo(int index)
		{
			return index >= 0 && index < m_serverList.Length ? m_serverList[index] : null;
		}

		/// <summary>一覧を取り直す. 失敗したら前の一覧のままで false.</summary>
		public bool load()
		{
			string url = "http://" + BootOption.getServerHost() + ":" + BootOption.getDefaultStartTCPPort() + "/" + PATH;
			try
			{
				byte[] data;
				using (HttpClient http = new HttpClient())
				{
					http.Timeout = TimeSpan.FromMilliseconds(TIMEOUT_MS);
					// .Result blocks the calling thread until the body arrives or the timeout
					// passes; failures surface as an AggregateException.
					data = http.GetByteArrayAsync(url).Result;
				}
				BinaryAdapter ba = new BinaryAdapter(data, 0, data.Length);
				// The leading count sizes the array; a negative count throws and ends in the
				// catch.
				ServerInfo[] list = new ServerInfo[ba.readInt32()];
				for (int i = 0; i < list.Length; i++)
				{
					ServerInfo info = new ServerInfo();
					info.m_serverId = ba.readString();
					info.m_serverName = ba.readString();
					info.m_base_uri = ba.readString();
					info.m_hint = ba.readString();
					info.m_chatMode = ba.readInt32();
					info.m_ppct = ba.readInt32();
					info.m_state = ba.readInt32();
					info.m_worldId = ba.readInt32();
					info.m_channelId = ba.readInt32();
					info.m_connectGsId = ba.readInt32();
					info.m_tokken = ba.readInt32();
					// Any non-zero byte reads as full.
					info.m_overChannelPnum = ba.readInt8() != 0;
					list[i] = info;
				}
				// Assigned only here, after every entry has parsed, so an exception part-way
				// through keeps the previous list.
				m_serverList = list;
				Utilwl3d.log(2, "ServerStateGetter: " + list.Length + " servers from " + url);
				return true;
			}
			catch (Exception e)
			{
				// GetBaseException unwraps the AggregateException from .Result so the underlying
				// message is logged.
				Utilwl3d.log(3, "ServerStateGetter: " + url + " " + e.GetBaseException().Message);
				return false;
			}
		}
	}
}
