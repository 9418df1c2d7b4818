/*
 * Gets the character list in two ways. A download sends a request, and recvCharacterList parses
 * the server's reply. loadCharacter reads the copy saved on the device, after checking that it was
 * stored under the current account's game UID. Each path fills its own field, and only
 * changeCharaSelData sets the list in use and passes it to GameDataSet. While a download runs,
 * proceed must be called each frame so that an AutoConnect error or a 30 second timeout becomes
 * ERROR_LOAD. The nested types read and write the same binary layout, so saved data goes out and
 * comes back through them unchanged.
 */
namespace misaRex
{
	using System;
	using util;
	using wl3d;
	using String = wrap.String;

	/// <summary>
	/// キャラクタ一覧. サーバーから SV_CHARACTER_LIST_NOTIFY(2) で受け取り, 端末 (RecordStore) にも
	/// アカウントの uid と一緒に保存する. 接続は AutoConnect を使う (startAutoConnect/detachAutoConnect).
	/// 一覧の形 (通知と保存で同じ): int32 枠数, int32 最後に遊んだ ID, int8 最後が挑戦マップか, int8 挑戦マップ記録,
	/// 8 bit 長のハッシュ, int32 人数, 人数分の CharaSelOne.
	/// </summary>
	public class CharacterListManager
	{
		public enum CHARA_LOAD_RESULT
		{
			OK,
			DATA_EMPTY,
			DIFFERENT_ACCOUNT,
			ERROR_LOAD,
		}

		public enum CHARA_DOWNLOAD_RESULT
		{
			NONE,
			DOWNLOADING,
			OK,
			DATA_EMPTY,
			ERROR_LOAD,
		}

		private const string SAVE_ID = "chara_sel_data";
		private const long DOWNLOAD_TIMEOUT_MS = 30000;
		/// <summary>
		/// Set only by startAutoConnect. It lets detachAutoConnect and isAutoConnectError touch the
		/// shared AutoConnect only after this manager has started using it.
		/// </summary>
		private bool m_useAutoConnect;
		private long m_downloadStartTime;
		private CharaSelData m_charaSelData;
		private CharaSelData m_loadedCharaSelData;
		private CharaSelData m_downloadedCharaSelData;

		/// <summary>
		/// Starts as NONE. proceed acts only while it is DOWNLOADING, and recvCharacterList or
		/// proceed move it on to OK, DATA_EMPTY or ERROR_LOAD.
		/// </summary>
		public CHARA_DOWNLOAD_RESULT DownloadResult { get; private set; }

		public class CharaSelOne
		{
			public int m_characterId;
			public String m_name;
			public String m_oldName;
			public int m_classId;
			public int m_level;
			public int m_sex;
			public int m_face;
			public int m_hairType;
			public int m_hairColor;
			/// <summary>装備の項目 ID (部位順).</summary>
			public int[] m_equip;
			public int m_zoneId;
			public String m_zoneName;
			public int m_gsId;
			public int m_zoneImageId;
			public int m_zoneIdCM;
			public String m_zoneNameCM;
			public int m_gsIdCM;
			public int m_zoneImageIdCM;
			public bool m_isChallengeMap;
			public bool m_isEndTrial;
			public bool m_isNeedChangeName;
			/// <summary>0 不要, 1 名前変更, 2 名前変更 (別の案内).</summary>
			public int m_needChangeName;

			/// <summary>
			/// Fields are read in exactly the order write sends them, so changing one side means
			/// changing the other.
			/// </summary>
			public static CharaSelOne read(BinaryAdapter ba)
			{
				CharaSelOne c = new CharaSelOne();
				c.m_characterId = ba.readInt32();
				c.m_name = ba.readString();
				c.m_oldName = ba.readString();
				c.m_classId = ba.readInt32();
				c.m_level = ba.readInt32();
				c.m_sex = ba.readInt32();
				c.m_face = ba.readInt32();
				c.m_hairType = ba.readInt32();
				c.m_hairColor = ba.readInt32();
				// The mask keeps only the low 8 bits, so the equipment count is 0–255 even when
				// readInt8 yields a negative value.
				c.m_equip = new int[ba.readInt8() & 0xff];
				for (int i = 0; i < c.m_equip.Length; i++)
				{
					c.m_equip[i] = ba.readInt32();
				}
				c.m_zoneId = ba.readInt32();
				c.m_zoneName = ba.readString();
				c.m_gsId = ba.readInt32();
				c.m_zoneImageId = ba.readInt32();
				c.m_zoneIdCM = ba.readInt32();
				c.m_zoneNameCM = ba.readString();
				c.m_gsIdCM = ba.readInt32();
				c.m_zoneImageIdCM = ba.readInt32();
				c.m_isChallengeMap = ba.readInt8() != 0;
				c.m_isEndTrial = ba.readInt8() != 0;
				// The raw code is kept and the bool is derived from it, so write can send back the
				// exact code.
				c.m_needChangeName = ba.readInt8();
				c.m_isNeedChangeName = c.m_needChangeName != 0;
				return c;
			}

			public void write(BinaryAdapterWriter w)
			{
				w.writeInt32(m_characterId);
				w.writeString32(m_name);
				w.writeString32(m_oldName);
				// Same order as read: class, level, sex, face, hair type, hair colour.
				foreach (int n in new int[] { m_classId, m_level, m_sex, m_face, m_hairType, m_hairColor })
				{
					w.writeInt32(n);
				}
				// A null equipment array is written as count 0. read takes the count as one
				// unsigned byte, so only lengths 0–255 come back unchanged.
				int[] equip = m_equip ?? new int[0];
				w.writeInt8(equip.Length);
				foreach (int n in equip)
				{
					w.writeInt32(n);
				}
				w.writeInt32(m_zoneId);
				w.writeString32(m_zoneName);
				w.writeInt32(m_gsId);
				w.writeInt32(m_zoneImageId);
				w.writeInt32(m_zoneIdCM);
				w.writeString32(m_zoneNameCM);
				w.writeInt32(m_gsIdCM);
				w.writeInt32(m_zoneImageIdCM);
				w.writeInt8(m_isChallengeMap ? 1 : 0);
				w.writeInt8(m_isEndTrial ? 1 : 0);
				// A nonzero code is written as it is; otherwise the bool gives 1 or 0. For
				// example, code 0 with m_isNeedChangeName true writes 1, and code 2 writes 2.
				w.writeInt8(m_needChangeName != 0 ? m_needChangeName : m_isNeedChangeName ? 1 : 0);
			}
		}

		public class CharaSelData
		{
			/// <summary>
			/// These defaults describe an empty list: no characters, the standard slot count and no
			/// last-played character. createNewCharaSelData relies on them.
			/// </summary>
			public CharaSelOne[] m_charaSelList = new CharaSelOne[0];
			public int m_slotMax = GameDataSet.CHARACTER_SLOTMAX;
			public int m_lastPlayerCharacterId = GameDataSet.INVALID_CHARACTER_ID;
			public bool m_lastPlayChallengeMapMode;
			/// <summary>挑戦マップに入ったことがある.</summary>
			public bool m_isChallengeMap;
			/// <summary>サーバーが一覧から計算した値. キャラ選択の応答のハッシュと違えば一覧を取り直す.</summary>
			public String m_hash = new String("");

			/// <summary>
			/// Null entries are skipped. With duplicate IDs the first match wins, and an unknown ID
			/// gives null.
			/// </summary>
			public CharaSelOne findCharaSelOne(int characterId)
			{
				foreach (CharaSelOne one in m_charaSelList)
				{
					if (one != null && one.m_characterId == characterId)
					{
						return one;
					}
				}
				return null;
			}

			public static CharaSelData read(BinaryAdapter ba)
			{
				CharaSelData d = new CharaSelData();
				d.m_slotMax = ba.readInt32();
				d.m_lastPlayerCharacterId = ba.readInt32();
				d.m_lastPlayChallengeMapMode = ba.readInt8() != 0;
				d.m_isChallengeMap = ba.readInt8() != 0;
				d.m_hash = ba.readString8();
				// The count is a signed int32, and a negative value makes array creation throw.
				// Both callers catch that throw and report ERROR_LOAD.
				d.m_charaSelList = new CharaSelOne[ba.readInt32()];
				for (int i = 0; i < d.m_charaSelList.Length; i++)
				{
					d.m_charaSelList[i] = CharaSelOne.read(ba);
				}
				return d;
			}

			public void write(BinaryAdapterWriter w)
			{
				w.writeInt32(m_slotMax);
				w.writeInt32(m_lastPlayerCharacterId);
				w.writeInt8(m_lastPlayChallengeMapMode ? 1 : 0);
				w.writeInt8(m_isChallengeMap ? 1 : 0);
				w.writeString8(m_hash);
				w.writeInt32(m_charaSelList.Length);
				// Every entry must be non-null here, because each one is written through
				// one.write.
				foreach (CharaSelOne one in m_charaSelList)
				{
					one.write(w);
				}
			}
		}

		private static GameDataSet gds()
		{
			return (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		}

		private static AutoConnect autoConnect()
		{
			return (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
		}

		/// <summary>自動接続を使い始める. 前のエラーは消して繋ぎ直す.</summary>
		public void startAutoConnect(string from)
		{
			Utilwl3d.log(2, "CharacterListManager.startAutoConnect: " + from);
			AutoConnect ac = autoConnect();
			// Only a connection in the error state is reset; a working one is kept and simply
			// marked USE.
			if (ac.isError())
			{
				ac.cleanup();
			}
			ac.UseConnect = AutoConnect.USE_CONNECT.USE;
			m_useAutoConnect = true;
		}

		/// <summary>自動接続を使うのをやめる. 使っていた接続は閉じる (他が DETACH で引き継げばそちらが優先).</summary>
		public void detachAutoConnect()
		{
			// If another user has already switched the connection to another mode, it is left as
			// it is.
			if (m_useAutoConnect && autoConnect().UseConnect == AutoConnect.USE_CONNECT.USE)
			{
				autoConnect().UseConnect = AutoConnect.USE_CONNECT.OFF;
			}
			m_useAutoConnect = false;
		}

		public bool isAutoConnectError()
		{
			return m_useAutoConnect && autoConnect().isError();
		}

		public void proceed(float frameSpeed)
		{
			if (DownloadResult != CHARA_DOWNLOAD_RESULT.DOWNLOADING)
			{
				return;
			}
			// Either an AutoConnect error or more than 30000 ms since the request fails the
			// download. For example, a request started at 1000 ms fails on the first frame at
			// 31001 ms or later.
			if (autoConnect().isError() || wrap.JavaSystem.currentTimeMillisStatic() - m_downloadStartTime > DOWNLOAD_TIMEOUT_MS)
			{
				Utilwl3d.log(3, "CharacterListManager: download failed");
				DownloadResult = CHARA_DOWNLOAD_RESULT.ERROR_LOAD;
			}
		}

		/// <summary>サーバーへ一覧を求める. 結果は DownloadResult と getDownloadedCharaSelData.</summary>
		public void startDownloadCharacter(bool challengeMap)
		{
			// The previous result is cleared first, so an older list is not handed out while this
			// request is pending.
			m_downloadedCharaSelData = null;
			m_downloadStartTime = wrap.JavaSystem.currentTimeMillisStatic();
			SendMessage sm = (SendMessage)InstanceManager.getInstance().getInstance(INSTANCEID.SENDMESSAGE);
			// If the request cannot be sent, the result is ERROR_LOAD at once and proceed does
			// nothing more.
			DownloadResult = sm.clientCharacterListRequest2(challengeMap) ? CHARA_DOWNLOAD_RESULT.DOWNLOADING : CHARA_DOWNLOAD_RESULT.ERROR_LOAD;
		}

		/// <summary>SV_CHARACTER_LIST_NOTIFY(2) の受信.</summary>
		public void recvCharacterList(byte[] bytes, int bytesLength)
		{
			try
			{
				// A list with zero characters still parses and counts as DATA_EMPTY, not as an
				// error. Any exception while parsing clears the field and gives ERROR_LOAD.
				m_downloadedCharaSelData = CharaSelData.read(new BinaryAdapter(bytes, 0, bytesLength));
				DownloadResult = m_downloadedCharaSelData.m_charaSelList.Length > 0 ? CHARA_DOWNLOAD_RESULT.OK : CHARA_DOWNLOAD_RESULT.DATA_EMPTY;
			}
			catch (Exception e)
			{
				Utilwl3d.log(4, "CharacterListManager: bad list " + e.Message);
				m_downloadedCharaSelData = null;
				DownloadResult = CHARA_DOWNLOAD_RESULT.ERROR_LOAD;
			}
		}

		/// <summary>端末に保存した一覧を読む. 別のアカウントの物なら DIFFERENT_ACCOUNT.</summary>
		public CHARA_LOAD_RESULT loadCharacter()
		{
			m_loadedCharaSelData = null;
			byte[] data = RecordStore.loadBytes(SAVE_ID);
			if (data == null)
			{
				// A missing record is reported as DATA_EMPTY, which is kept apart from ERROR_LOAD.
				return CHARA_LOAD_RESULT.DATA_EMPTY;
			}
			try
			{
				BinaryAdapter ba = new BinaryAdapter(data, 0, data.Length);
				// The first stored field is the account UID written by saveStorageCharaSelData. On
				// a mismatch the list is not read and the loaded field stays null.
				if (!ba.readString().equals(gds().getGameUid()))
				{
					return CHARA_LOAD_RESULT.DIFFERENT_ACCOUNT;
				}
				m_loadedCharaSelData = CharaSelData.read(ba);
				return CHARA_LOAD_RESULT.OK;
			}
			catch (Exception e)
			{
				Utilwl3d.log(4, "CharacterListManager: stored list broken " + e.Message);
				return CHARA_LOAD_RESULT.ERROR_LOAD;
			}
		}

		public static void saveStorageCharaSelData(CharaSelData data)
		{
			if (data == null)
			{
				return;
			}
			BinaryAdapterWriter w = new BinaryAdapterWriter(1024);
			// The layout is the UID string followed by CharaSelData.write, the same order in which
			// loadCharacter reads it back.
			w.writeString32(gds().getGameUid());
			data.write(w);
			RecordStore.saveBytes(SAVE_ID, w.toByteArray());
		}

		public static void deleteStorageCharaSelData()
		{
			RecordStore.delete(SAVE_ID);
		}

		public CharaSelData getLoadedCharaSelData()
		{
			return m_loadedCharaSelData;
		}

		public CharaSelData getDownloadedCharaSelData()
		{
			return m_downloadedCharaSelData;
		}

		public CharaSelData getCharaSelData()
		{
			return m_charaSelData;
		}

		/// <summary>使う一覧を替え, GameDataSet のキャラ数, ID と枠数も合わせる.</summary>
		public void changeCharaSelData(CharaSelData data)
		{
			m_charaSelData = data;
			gds().setMyCharacterList(data);
		}

		/// <summary>キャラのいない空の一覧 (枠は CHARACTER_SLOTMAX) にする.</summary>
		public void createNewCharaSelData()
		{
			changeCharaSelData(new CharaSelData());
		}
	}
}
