/*
 * Keeps every chat message in arrival order with a read flag, and filters them per tab by channel
 * and, on the guild channel only, by guild ID. Adding a message, or switching the channel or
 * guild, marks every message matching the current tab as read. Messages stay unread only while
 * their tab is not shown.
 */
namespace misaRex
{
	using System.Collections.Generic;
	using String = wrap.String;

	/// <summary>
	/// チャット窓のログ. 発言はチャンネル (7 はギルド) と, ギルドならギルド ID ごとに持つ.
	/// 今のタブ (チャンネルとギルド) に出ている発言は読んだものになる.
	/// </summary>
	public class CMessageWindow
	{
		public const int CHANNEL_GUILD = 7;

		private class Message
		{
			public int channel;
			public String guildId;
			public String text;
			public bool read;
		}

		private List<Message> m_messages = new List<Message>();
		private Dictionary<string, String> m_guildTabs = new Dictionary<string, String>();
		private int m_currentChannel;
		private String m_guildCurrentId = new String();

		/// <summary>発言を一つ加える. guildId はギルドチャンネル (7) の時だけ見る.</summary>
		public void addMessage(int channel, String guildId, String text)
		{
			m_messages.Add(new Message { channel = channel, guildId = guildId ?? new String(), text = text });
			markShownRead();
		}

		/// <summary>ギルドのタブを出す (名前は後から変わってもよい).</summary>
		public void useGuildTab(String guildId, String guildName)
		{
			m_guildTabs[guildId.ToString()] = guildName;
		}

		public void setCurrentTabFromChannel(int channel)
		{
			m_currentChannel = channel;
			markShownRead();
		}

		public void changeGuildCurrentId(String guildId)
		{
			m_guildCurrentId = guildId;
			markShownRead();
		}

		public int getMessageNum(int channel, String guildId)
		{
			return m_messages.FindAll(m => isOf(m, channel, guildId)).Count;
		}

		public int getUnreadMessageNum(int channel, String guildId)
		{
			return m_messages.FindAll(m => !m.read && isOf(m, channel, guildId)).Count;
		}

		/// <summary>今のタブの発言 (古い順).</summary>
		public List<String> getCurrentMessages()
		{
			List<String> list = new List<String>();
			foreach (Message m in m_messages)
			{
				if (isOf(m, m_currentChannel, m_guildCurrentId))
				{
					list.Add(m.text);
				}
			}
			return list;
		}

		private static bool isOf(Message m, int channel, String guildId)
		{
			// Outside channel 7 the guild ID is ignored: a channel 3 message stored with guild "A"
			// still matches a query for channel 3 with guild "B". The stored guild is never null,
			// because addMessage replaces null with an empty String.
			return m.channel == channel && (channel != CHANNEL_GUILD || m.guildId.Equals(guildId));
		}

		private void markShownRead()
		{
			foreach (Message m in m_messages)
			{
				// The |= keeps a message read once it has been marked, so switching to another tab
				// never makes it unread again.
				m.read |= isOf(m, m_currentChannel, m_guildCurrentId);
			}
		}
	}
}
