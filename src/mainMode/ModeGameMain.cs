/*
 * Runs the main game mode with no 3D world, working through the shared GameDataSet. start creates
 * the game menu and main UI, registers handlers for server notifications, and requests the item
 * list and then the player's own status. The first skill list loads the shortcut bar and logs map
 * entry, and later lists place newly learned skills. Each frame, keyEventProceed records whether
 * the UI took the touch, and proceed sends any released touch left unused to touchWorld, which
 * clears the target. cleanUp releases the UI, the menu and the shortcut singleton.
 */
namespace mainMode
{
	using System.Collections.Generic;
	using misaRex;
	using miveVan;
	using observer;
	using util;

	// ゲームメインモード (短い形): メニュー, メイン UI とショートカットバーを回し, 自キャラの状態とスキルをサーバーに求める.
	// 3D の世界はここに無い: 世界へのタッチは相手の選択を外すだけ.
	public class ModeGameMain : IMainMode
	{
		private GameDataSet m_iGDS;
		private List<IModeGameMainObserver> m_observer = new List<IModeGameMainObserver>();
		private List<IBattleEffectObserver> m_battleObserver = new List<IBattleEffectObserver>();
		/// <summary>
		/// Set by the first skill list after start or cleanUp, so shortcuts load and map entry is
		/// logged once per run.
		/// </summary>
		private bool m_shortcutLoaded;
		/// <summary>
		/// Written in keyEventProceed and read in proceed. While an exclusive layer is open it
		/// keeps its last value, because keyEventProceed returns early.
		/// </summary>
		private bool m_uiTouch;

		public ModeGameMain(GameDataSet gds)
		{
			m_iGDS = gds;
		}

		// 前のゲームメインの残りを片付ける
		public void cleanUp()
		{
			if (m_iGDS.m_MainUI != null) m_iGDS.m_MainUI.exit();
			ShortcutManager2.deleteInstance();
			if (m_iGDS.m_gameMenu != null) m_iGDS.m_gameMenu.release();
			m_iGDS.m_MainUI = null;
			m_iGDS.m_gameMenu = null;
			m_shortcutLoaded = false;
		}

		public void start()
		{
			InstanceManager im = InstanceManager.getInstance();
			m_iGDS.m_gameMenu = new GameMenu(m_iGDS);
			m_iGDS.m_MainUI = new CMainUI(m_iGDS);
			m_observer.Add(m_iGDS.m_MainUI);
			m_battleObserver.Add(m_iGDS.m_MainUI);
			m_iGDS.m_userActionLog = new UserActionLog();
			m_iGDS.m_userActionLog.cleanup();
			RecvMessage rm = (RecvMessage)im.getInstance(INSTANCEID.RECV_MESSAGE);
			rm.setHandler(PROTOCOL_ID.SV_MY_PLSTATUS_NOTIFY, m_iGDS.recvMyStatus);
			rm.setHandler(PROTOCOL_ID.SV_SKILLLIST_NOTIFY, recvSkillList);
			// Ignores the payload and only tells observers that a status-up happened.
			rm.setHandler(PROTOCOL_ID.SV_STATUSUP_PL_NOTIFY, (data, size) => { foreach (IModeGameMainObserver o in m_observer) o.onStatusUp(); });
			rm.setHandler(PROTOCOL_ID.SV_USEDSKILLINFO_NOTIFY, recvUsedSkillInfo);
			rm.setHandler(PROTOCOL_ID.SV_SKILLSTATUS_NOTIFY, m_iGDS.recvSkillStatus);
			rm.setHandler(PROTOCOL_ID.SV_PARTYLIST_NOTIFY, m_iGDS.recvPartyList);
			rm.setHandler(PROTOCOL_ID.SV_PARTY_STATUS_NOTIFY, m_iGDS.recvPartyStatus);
			SendMessage sm = (SendMessage)im.getInstance(INSTANCEID.SENDMESSAGE);
			// 持ち物を先に: スキルが揃った時に読むショートカットの品がそこに無いと置けない
			sm.clientItemListRequest();
			sm.clientMyStatusRequest();
		}

		// スキルまで揃ったらショートカットを読み, マップに入ったことを記録する. 新しく持ったスキルは空いている升へ置く
		// (初めて届いた時は, 登録の無い初めてのキャラの時だけ持っているスキルを全部)
		private void recvSkillList(byte[] data, int size)
		{
			List<int> learned = m_iGDS.recvSkillList(data, size);
			if (!m_shortcutLoaded)
			{
				m_shortcutLoaded = true;
				// When loadShortcut returns false, the learned ids are dropped, so the first list
				// places nothing.
				if (!m_iGDS.m_MainUI.loadShortcut()) learned.Clear();
				m_iGDS.m_userActionLog.addUserActionLog(UserActionLog.ActionType.MAPIN, m_iGDS.m_toZoneId, 0, 0, "mapin");
			}
			foreach (int id in learned) m_iGDS.m_MainUI.m_shortcutManager2.setAutoShortcutSkill(id);
		}

		// SV_USEDSKILLINFO_NOTIFY: 使ったスキルの id
		private void recvUsedSkillInfo(byte[] data, int size)
		{
			// The skill id is a 32-bit int at the start of the payload.
			int skillId = new BinaryAdapter(data, 0, size).readInt32();
			foreach (IBattleEffectObserver o in m_battleObserver) o.onUseSkill(skillId);
		}

		// 窓が無い時だけメイン UI が入力を取る. 前のタッチの残した印は新しいタッチで消す
		public void keyEventProceed()
		{
			if (m_iGDS.getExclusiveLayer() != null) return;
			m_uiTouch = m_iGDS.m_MainUI.touchCheck();
			m_iGDS.m_MainUI.keyEventProceed(m_iGDS.m_multiKeyInput);
			// The return value is unused here, since the call only resets the flag.
			if (InputUnity.Pushed) GameMenu.takeTouchEventClear();
		}

		// 相手の選択を外す (外さない間は残す)
		private void touchWorld()
		{
			if (m_iGDS.m_MainUI.isIgnoreTargetCancel()) return;
			// Both the group and the id are reset to 0.
			m_iGDS.m_nowTargetGroup = 0;
			m_iGDS.m_nowTargetId = 0;
			polygonLib.DrawObjectManager dom = (polygonLib.DrawObjectManager)InstanceManager.getInstance().getInstance(INSTANCEID.DRAWOBJECT_MANAGER);
			if (dom != null) dom.setSelect(null);
		}

		public void proceed()
		{
			((AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT)).proceed();
			m_iGDS.m_gameMenu.proceed();
			// The UI gets its input enabled only while no exclusive layer is open.
			m_iGDS.m_MainUI.proceed(UnityEngine.Time.deltaTime, m_iGDS.getExclusiveLayer() == null);
			// 指を離した時, メニューも UI も使わなかったタッチは世界へ行く
			if (InputUnity.Released && m_iGDS.getExclusiveLayer() == null && !GameMenu.takeTouchEventClear() && !m_uiTouch) touchWorld();
		}

		public void draw()
		{
			m_iGDS.m_MainUI.draw((drawLib.Graphics)InstanceManager.getInstance().getInstance(INSTANCEID.GRAPHICS));
		}
	}
}
