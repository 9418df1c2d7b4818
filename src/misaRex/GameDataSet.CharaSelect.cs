/*
 * Adds character-select state to the shared GameDataSet: the chosen and active character IDs, the
 * destination zone fields, helper windows created with the object, and error-log bookkeeping that
 * is started, kept or dropped across logins. startCharacterCleanUp clears the previous character's
 * destination and skill lists before a new character enters. Every web open goes through one
 * overload, which ignores empty URLs, logs the call, and passes the type and the highest character
 * level to the native side. It then opens the URL with Unity.
 */
namespace misaRex
{
	using UnityEngine;
	using util;
	using String = wrap.String;

	/// <summary>
	/// GameDataSet のキャラ選択まわり: 続きから遊ぶ, 挑戦マップ, 選んだキャラと行き先, 画面の部品, Web を開く.
	/// </summary>
	public partial class GameDataSet
	{
		public static readonly String CHALLENGEMAP_PRECONDITION_STR = new String("ドラゴンタワーに入ったことのあるキャラクターで遊べます");
		// 職業名 (職業 ID 順). 5 以降は上級職
		private static readonly string[] CLASS_NAME = {
			"ファイター", "レンジャー", "メイジ", "クレリック", "ノービス", "ナイト", "バーサーカー",
			"アーチャー", "シーフ", "ウィザード", "ソーサラー", "ビショップ", "モンク", "パラディン",
		};

		public COpening m_opening = new COpening();
		public CAutoGreeting m_autoGreeting = new CAutoGreeting();
		public CProgressBar m_progBar = new CProgressBar();
		public COptionWindow m_OpWindows = new COptionWindow();
		public CAccountDataTransferWindow m_accountDataTransferWindow = new CAccountDataTransferWindow();
		public CConnectLoginWindow m_connectLoginWindow = new CConnectLoginWindow();
		public CMiniGame m_miniGame = new CMiniGame();
		public MyStatus m_myStatus = new MyStatus();
		public SyncItemManager m_syncItemManager = new SyncItemManager();
		public int m_myCharacterId = INVALID_CHARACTER_ID;
		public int m_selectMyCharId = INVALID_CHARACTER_ID;
		public int m_areaWarpId;
		public int m_toZoneId;
		public String m_zoneChangeName;
		public String m_toMapName;
		private int m_keyTimeOutLength = KEYTIMEOUT_NORMAL;
		/// <summary>
		/// Holds -1 until checkAndSet_SoftKey2 first sets a label.
		/// </summary>
		private int m_softKey2Label = -1;

		public String strPopupURL { get { return m_strPopupURL; } set { m_strPopupURL = value; } }
		public String strMigrationURL { get { return m_strMigrationURL; } set { m_strMigrationURL = value; } }
		public String strRecommendAppURL { get { return m_strRecommendAppURL; } set { m_strRecommendAppURL = value; } }
		public String strAuGuidanceURL { get { return m_strAuGuidanceURL; } set { m_strAuGuidanceURL = value; } }

		/// <summary>
		/// Names come from CLASS_NAME by index. For example, 13 gives the last entry, and 14 or -1
		/// give "unknown".
		/// </summary>
		public static String getClassName(int classId, bool display)
		{
			return new String(classId >= 0 && classId < CLASS_NAME.Length ? CLASS_NAME[classId] : "unknown");
		}

		public bool isContinueGame() { return m_continueGame; }
		public void setContinueGame(bool continueGame) { m_continueGame = continueGame; }
		public bool isChallengeMapMode() { return m_challengeMapMode; }
		public void setChallengeMapMode(bool challengeMap) { m_challengeMapMode = challengeMap; }
		public void setEnableDirectQuickLogin(bool enable) { m_enableDirectQuickLogin = enable; }
		public void setCreateCharaChangeZone(bool changeZone) { m_createCharaChangeZone = changeZone; }
		/// <summary>無操作でタイトルへ戻すまでの時間 (ms).</summary>
		public void setKeyTimeOutLength(int ms) { m_keyTimeOutLength = ms; }

		/// <summary>一覧のキャラの最高レベル (一覧が無ければ 0).</summary>
		public int getMyMaxCharacterLevel()
		{
			CharacterListManager clm = (CharacterListManager)InstanceManager.getInstance().getInstance(INSTANCEID.CHARACTER_LIST_MANAGER);
			// The maximum starts at 0, so an empty list also gives 0. For example, levels 12, 40
			// and 7 give 40.
			int max = 0;
			if (clm != null && clm.getCharaSelData() != null)
			{
				foreach (CharacterListManager.CharaSelOne one in clm.getCharaSelData().m_charaSelList)
				{
					max = System.Math.Max(max, one.m_level);
				}
			}
			return max;
		}

		/// <summary>選んだキャラで入り直す前に, 前のキャラの行き先とスキルを消す.</summary>
		public void startCharacterCleanUp()
		{
			m_myCharacterId = INVALID_CHARACTER_ID;
			m_areaWarpId = 0;
			m_toZoneId = 0;
			m_toMapName = null;
			m_zoneChangeName = null;
			m_createCharaChangeZone = false;
			// Both skill lists are dropped together, so neither keeps the previous character's
			// skills.
			m_skillListAll = m_skillListView = null;
		}

		/// <summary>エラー記録をゾーンログインから取り始める (今のモードで).</summary>
		public void startClientErrorLog()
		{
			m_errLogReqStart = true;
			// Snapshots the current mode, game server ID and warp ID. Later changes, such as
			// startCharacterCleanUp zeroing m_areaWarpId, therefore do not alter the recorded
			// values.
			m_errLogReqGameMode = m_nowGameMode;
			m_errLogGsId = m_gsId;
			m_errLogAreaWarpId = m_areaWarpId;
		}

		/// <summary>前の記録を残すか (false なら捨てる).</summary>
		public void recordPrevClientErrorLog(bool keep)
		{
			// Keeping changes nothing. Dropping clears the start request and the map-in, connect
			// and quick-login records, but leaves the recorded mode, server and warp values.
			if (!keep)
			{
				m_errLogReqStart = false;
				m_errLogMapIn = false;
				m_errLogGsConnect = 0;
				m_errLogQuickLoginResult = 0;
			}
		}

		/// <summary>キャラ選択から切断なしでゾーンログインする時は, 接続の記録を消す.</summary>
		public void clearClientErrorLogAtZoneLoginFromCharaSel()
		{
			m_errLogGsConnect = 0;
			m_errLogNetLastState = 0;
			m_errLogNetLastErrorReason = TJL.ITJLState.ERROR_REASON.NONE;
		}

		/// <summary>ソフトキー 2 の表示を label にし, 押されたかを返す.</summary>
		public bool checkAndSet_SoftKey2(MultiKeyInput key, int label)
		{
			m_softKey2Label = label;
			// The label is stored even when key is null; a null key counts as not pressed.
			return key != null && key.oneCheckKey(InputManager.KeyCode.SOFT2);
		}

		public int getSoftKey2Label() { return m_softKey2Label; }

		public void openWebString(String url)
		{
			openWebString(url, GDS_OPENWEB_TYPE_URLSTRING);
		}

		/// <summary>ブラウザで url を開く. type は開き方 (記録のみ).</summary>
		public void openWebString(String url, int type)
		{
			// A null or empty URL returns before any logging or browser call.
			if (url == null || url.Length() == 0)
			{
				return;
			}
			wl3d.Utilwl3d.log(2, "openWebString(" + type + "): " + url);
			wrap.JavaNativeInterface.startBrowserURL(url, type, getMyMaxCharacterLevel());
			Application.OpenURL(url.ToString());
		}

		public void openWebIndex(int index)
		{
			openWebString(IXSAVIO_url.getUrl(index), GDS_OPENWEB_TYPE_URLINDEX);
		}

		/// <summary>韓国版のストア (T-store) のページ.</summary>
		public void openTstoreWindow()
		{
			openWebIndex(IXSAVIO_url.URL_TSTORE);
		}
	}
}
