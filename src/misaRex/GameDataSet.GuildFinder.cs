/*
 * Connects guild list and party matching (finder) notifications to GameDataSet, and holds small
 * chat, camera and privilege checks. initGuildFinder registers an AttackKeepAndEffect instance,
 * creates the finder window and points five RecvMessage handlers at this class and at that window.
 * It must therefore run after RecvMessage is registered and before any of those notifications
 * arrive. A guild list notification replaces m_guildList and refreshes the guild list window only
 * when that window is the current exclusive layer.
 */
namespace misaRex
{
	using util;
	using String = wrap.String;

	/// <summary>
	/// GameDataSet のギルドリストとファインダー (パーティマッチング), チャット窓の状態.
	/// </summary>
	public partial class GameDataSet
	{
		/// <summary>イベントカメラの持ち主. 値は EVENTCAMERA_ID_*.</summary>
		public enum CAMERA_OWNER
		{
			NPC = EVENTCAMERA_ID_NPC_TALK,
		}

		public CGuildList m_guildList = new CGuildList();
		public CMessageWindow m_MessageWindow = new CMessageWindow();
		public CMessageUI m_MessageUI = new CMessageUI();
		/// <summary>救援要請を出したファインダーの内容. id -1 は要請なし.</summary>
		public FinderInfo m_finderInfo = new FinderInfo { id = -1 };
		/// <summary>
		/// Created in initGuildFinder, so it is null until then. The handlers registered there and
		/// GameMenu's finder button both use it.
		/// </summary>
		public CFinderWindow m_finderWindow;
		private String m_guildChatId = new String();
		private String m_guildChatName = new String();

		/// <summary>
		/// ファインダーとギルドチャット開始の送り手を作り, ギルドリストとファインダーの応答を受け取れるようにする.
		/// GameDataSet, SendMessage と RecvMessage を InstanceManager に登録した後に一度呼ぶ.
		/// </summary>
		public void initGuildFinder()
		{
			InstanceManager im = InstanceManager.getInstance();
			im.setInstance(INSTANCEID.GAMEMODE_GAMEMAIN_ATTACKKEEPANDEFFECT, new AttackKeepAndEffect());
			m_finderWindow = new CFinderWindow();
			RecvMessage recv = (RecvMessage)im.getInstance(INSTANCEID.RECV_MESSAGE);
			recv.setHandler(PROTOCOL_ID.SV_SNS_GUILD_LIST_NOTIFY, recvGuildList);
			// These three finder replies go straight to the window's own byte parsers instead of
			// passing through GameDataSet.
			recv.setHandler(PROTOCOL_ID.SV_PARTY_MATCHING_AREA_LIST_RESULT, m_finderWindow.recvContentsFromByte);
			recv.setHandler(PROTOCOL_ID.SV_PARTY_MATCHING_JOIN_RESULT, m_finderWindow.recvMatchingResultfromByte);
			recv.setHandler(PROTOCOL_ID.SV_PARTY_MATCHING_WITHDRAW_RESULT, m_finderWindow.recvMatchingCancelFromByte);
			recv.setHandler(PROTOCOL_ID.SV_PARTY_MATCHING_STATUS_NOTIFY, recvFinderStatus);
		}

		/// <summary>SV_PARTY_MATCHING_STATUS_NOTIFY: int32 状態. 1 は救援要請がマッチングした知らせで, ファインダーのお知らせを出す.</summary>
		public void recvFinderStatus(byte[] bytes, int size)
		{
			// Only the first int32 of the payload is read. Any value other than 1 is ignored, and
			// for 1 the window gets -2.
			if (new BinaryAdapter(bytes, 0, size).readInt32() == 1)
			{
				m_finderWindow.requestFinder(-2);
			}
		}

		/// <summary>SV_SNS_GUILD_LIST_NOTIFY: 一覧を置き換え, 開いているギルドリスト窓を作り直す.</summary>
		public void recvGuildList(byte[] bytes, int size)
		{
			m_guildList.read(new BinaryAdapter(bytes, 0, size));
			// The cast gives null when no layer is open or another window is exclusive. In that
			// case only m_guildList is updated.
			CGuildListWindow win = getExclusiveLayer() as CGuildListWindow;
			if (win != null)
			{
				win.updateGuildList();
			}
		}

		/// <summary>ギルドチャットの相手 (発言先のギルド).</summary>
		public void setGuildChatParam(String guildId, String guildName)
		{
			m_guildChatId = guildId;
			m_guildChatName = guildName;
		}

		public bool isEnableFreeChat()
		{
			return m_chatMode == CHAT_MODE_FREE;
		}

		public bool isChatNoneMode()
		{
			return m_chatMode == CHAT_MODE_NONE;
		}

		/// <summary>GM の特権を持つ.</summary>
		public bool isTokken()
		{
			return m_tokken != 0;
		}

		/// <summary>owner のイベントカメラが動いていれば止める.</summary>
		public void cancelEventCamera(CAMERA_OWNER owner)
		{
			// The camera is cleared only when it belongs to owner, so a camera started under
			// another id keeps running.
			if (m_eventCameraId == (int)owner)
			{
				m_eventCameraId = EVENTCAMERA_ID_NONE;
				m_eventCameraType = 0;
			}
		}

		public void openWebString(String url, miveVan.Protothread.PROTHREAD_ID id)
		{
			openWebString(url, GDS_OPENWEB_TYPE_URLSTRING);
		}
	}
}
