/*
 * Keeps connection and account state for GameDataSet: server and connection ids, course flags, the
 * session id with its expiry, the device UUID and game uid stored through Unity PlayerPrefs, and
 * the character list counts. getGameUid falls back from the set uid to a saved one, and then to
 * the device UUID, which getUuid creates on first use. The server-state list is built and loaded
 * on first request and cached after that.
 */
namespace misaRex
{
	using UnityEngine;
	using String = wrap.String;

	/// <summary>
	/// GameDataSet の接続先, ログイン情報, 会員の種別とキャラ一覧の数.
	/// </summary>
	public partial class GameDataSet
	{
		public static String m_GameServerName;
		/// <summary>設定されていればサーバー一覧の接続 GS より優先する.</summary>
		public static String m_ServerGsId;
		public static String m_nullGWDocomoId;
		public static String m_emuDCMGUID;
		public int m_worldId;
		public int m_channelId;
		public int m_gsId;
		public int m_connectionTCPPort;
		/// <summary>1 は HTTP, 2 は TCP.</summary>
		public int m_conChangeFlg;
		private bool m_needDownloadCharacter;
		/// <summary>
		/// Stays invalid until setMyCharacterList or setLastPlayedCharacter supplies an id.
		/// </summary>
		private int m_lastPlayedCharacterId = INVALID_CHARACTER_ID;

		/// <summary>サーバー一覧. 初めて求められた時にサーバーから取る (取れなければ空の一覧).</summary>
		public ServerStateGetter getServerStateGetter()
		{
			if (m_serverStateGetter == null)
			{
				m_serverStateGetter = new ServerStateGetter();
				m_serverStateGetter.load();
			}
			return m_serverStateGetter;
		}

		/// <summary>ログイン時にサーバーが知らせる会員コースと体験の種別.</summary>
		public void setCourse(int courseFlags, int trialMemberType)
		{
			m_courseFlags = courseFlags;
			m_trialMemberType = trialMemberType;
		}

		/// <summary>有料コースに入っていない (無料会員).</summary>
		public bool isWLFreeMember()
		{
			// This is an exact comparison with COURSE_FLAG_FREE, so any other value counts as
			// paid. isWLFreeMember and isPayMember always give opposite answers.
			return m_courseFlags == COURSE_FLAG_FREE;
		}

		public bool isPayMember()
		{
			return m_courseFlags != COURSE_FLAG_FREE;
		}

		public void setChatMode(int chatMode)
		{
			m_chatMode = chatMode;
		}

		/// <summary>ログインで得たセッション ID と得た時刻 (ms). null で消す.</summary>
		public void setRpgKingdomSessionId(String sessionId, long time)
		{
			m_rpgKingdomSessionId = sessionId;
			m_rpgKingdomSessionIdTime = time;
		}

		/// <summary>RPGKINGDOWM_SESSION_TIME_OUT を過ぎたセッション ID は使わない (null).</summary>
		public String getRpgKingdomSessionId()
		{
			// The id counts as expired when more than RPGKINGDOWM_SESSION_TIME_OUT ms have passed
			// since the stored time. Exactly at the limit it is still returned. The stored id is
			// kept, only hidden.
			if (m_rpgKingdomSessionId == null || wrap.JavaSystem.currentTimeMillisStatic() - m_rpgKingdomSessionIdTime > RPGKINGDOWM_SESSION_TIME_OUT)
			{
				return null;
			}
			return m_rpgKingdomSessionId;
		}

		/// <summary>端末の UUID. 初めて使う時に作って保存する.</summary>
		public String getUuid()
		{
			if (!PlayerPrefs.HasKey(uuidKey))
			{
				// Stored as 32 hex digits without hyphens (format N) and saved at once, so the
				// same value survives restarts.
				PlayerPrefs.SetString(uuidKey, System.Guid.NewGuid().ToString("N"));
				PlayerPrefs.Save();
			}
			return new String(PlayerPrefs.GetString(uuidKey));
		}

		/// <summary>アカウントの uid. save なら次の起動でも使う.</summary>
		public void setGameUid(String uid, bool save)
		{
			m_gameUid = uid;
			if (save)
			{
				// uid must be non-null when save is true, because ToString is called on it.
				PlayerPrefs.SetString("GAMEUID", uid.ToString());
				PlayerPrefs.Save();
			}
		}

		/// <summary>設定された uid, 保存された uid, 無ければ端末の UUID.</summary>
		public String getGameUid()
		{
			// An empty uid is treated like null, so setGameUid with an empty string also falls
			// back. The result is cached in m_gameUid but not saved.
			if (m_gameUid == null || m_gameUid.Length() == 0)
			{
				m_gameUid = PlayerPrefs.HasKey("GAMEUID") ? new String(PlayerPrefs.GetString("GAMEUID")) : getUuid();
			}
			return m_gameUid;
		}

		public bool isNeedDownloadCharacter()
		{
			return m_needDownloadCharacter;
		}

		public void setNeedDownloadCharacter(bool need)
		{
			m_needDownloadCharacter = need;
		}

		/// <summary>キャラ一覧の人数, ID, 枠数と最後に遊んだキャラを合わせる.</summary>
		public void setMyCharacterList(CharacterListManager.CharaSelData data)
		{
			// The array is sized to at least CHARACTER_SLOTMAX and padded with
			// INVALID_CHARACTER_ID. For example, with 2 characters and a CHARACTER_SLOTMAX of 4 it
			// becomes [id0, id1, INVALID, INVALID].
			m_myCharIdList = new int[System.Math.Max(CHARACTER_SLOTMAX, data.m_charaSelList.Length)];
			for (int i = 0; i < m_myCharIdList.Length; i++)
			{
				m_myCharIdList[i] = i < data.m_charaSelList.Length ? data.m_charaSelList[i].m_characterId : INVALID_CHARACTER_ID;
			}
			// The count is the real list length, not the padded array length.
			m_myCharNum = data.m_charaSelList.Length;
			m_myCharSlotMax = data.m_slotMax;
			m_lastPlayedCharacterId = data.m_lastPlayerCharacterId;
		}

		public int getMyCharacterNum()
		{
			return m_myCharNum;
		}

		public void setMyCharacterSlotMax(int slotMax)
		{
			m_myCharSlotMax = slotMax;
		}

		public int getLastPlayedCharacter()
		{
			return m_lastPlayedCharacterId;
		}

		public void setLastPlayedCharacter(int characterId)
		{
			m_lastPlayedCharacterId = characterId;
		}
	}
}
