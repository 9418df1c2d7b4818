/*
 * Holds the guild list read from a notice body: read clears the list and refills it in message
 * order, and lookups go by index or by guild id.
 */
namespace misaRex
{
	using System.Collections.Generic;
	using util;
	using String = wrap.String;

	/// <summary>
	/// 所属ギルドの一覧 (SV_SNS_GUILD_LIST_NOTIFY). 本体は件数 (int32) の後に一件ずつ
	/// ギルド ID, ギルド名 (32 bit 長の文字列), ギルドチャット可, ギルドページ可 (int8 1/0).
	/// </summary>
	public class CGuildList
	{
		public class CGuildData
		{
			private String m_guildId;
			private String m_guildName;
			private bool m_enableGuildChat;
			private bool m_enableGuildPage;

			public CGuildData(String guildId, String guildName, bool enableGuildChat, bool enableGuildPage)
			{
				m_guildId = guildId;
				m_guildName = guildName;
				m_enableGuildChat = enableGuildChat;
				m_enableGuildPage = enableGuildPage;
			}

			public String getGuildId() { return m_guildId; }
			public String getGuildName() { return m_guildName; }
			public bool isEnableGuildChat() { return m_enableGuildChat; }
			public bool isEnableGuildPage() { return m_enableGuildPage; }
		}

		private List<CGuildData> m_list = new List<CGuildData>();

		public int getListSize()
		{
			return m_list.Count;
		}

		public CGuildData getDataFromIndex(int index)
		{
			// An out-of-range index gives null instead of throwing.
			return index >= 0 && index < m_list.Count ? m_list[index] : null;
		}

		public CGuildData findDataFromGuildId(String guildId)
		{
			// A null id gives null; otherwise this returns the first entry whose id equals it, or
			// null if there is none.
			return guildId == null ? null : m_list.Find(d => d.getGuildId().Equals(guildId));
		}

		/// <summary>通知の本体で一覧を置き換える.</summary>
		public void read(BinaryAdapter ba)
		{
			// The list is cleared first, so a count of 0 leaves it empty, and a negative count
			// adds nothing.
			m_list.Clear();
			int count = ba.readInt32();
			for (int i = 0; i < count; i++)
			{
				String id = ba.readString();
				String name = ba.readString();
				// The chat flag is read before the page flag; the two readInt8 calls must follow
				// the order in which they are sent.
				bool chat = ba.readInt8() != 0;
				m_list.Add(new CGuildData(id, name, chat, ba.readInt8() != 0));
			}
		}
	}
}
