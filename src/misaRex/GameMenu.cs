/*
 * Builds and runs the main-game HUD menu: an attack button anchored near the bottom right and a
 * column of window buttons, one per label. proceed hides the window buttons while any exclusive
 * layer is open, consumes each button's selection and opens the matching window through
 * GameDataSet. A static flag tells the character controller that this frame's touch was used by
 * the menu. A skill id can be held while casting and later sent as an action command.
 */
namespace misaRex
{
	using drawLib;
	using miveVan;
	using String = wrap.String;

	// ゲームメインのメニュー: 攻撃ボタン (ショートカットバーの親), 詠唱中に積んだスキル, ウィンドウを開くボタン.
	public class GameMenu
	{
		/// <summary>
		/// The order matches the WINDOW_* indexes below and also sets the number of buttons.
		/// </summary>
		private static readonly string[] WINDOW_BUTTON_LABEL = { "アイテム", "ギルド", "ファインダー", "宝具召喚", "おしゃれガチャ" };
		private const int WINDOW_ITEM = 0, WINDOW_GUILD = 1, WINDOW_FINDER = 2, WINDOW_LOTTERY_GACHA = 3, WINDOW_DRESSUP_GACHA = 4;
		/// <summary>
		/// Static, so it can be raised and read without a GameMenu instance. It stays set until
		/// takeTouchEventClear reads it.
		/// </summary>
		private static bool s_touchEventClear;

		public LayoutObject m_attackButtonLayoutObj;
		public GuiButton m_guiAttackButton;
		private GameDataSet m_iGDS;
		private GuiButton[] m_windowButton = new GuiButton[WINDOW_BUTTON_LABEL.Length];
		private int m_skillStackId = -1;
		private CGuildListWindow m_guildListWindow;

		public GameMenu(GameDataSet gds)
		{
			m_iGDS = gds;
			GuiManager gm = GuiManager.instance();	// 画面の大きさもここで決まる
			m_attackButtonLayoutObj = new LayoutObject("ATTACK_BUTTON_BASE");
			// Anchored 10 units left of the right edge and 140 units up from the bottom of the
			// virtual screen.
			m_attackButtonLayoutObj.setPosition(LayoutObject.VirtualScrWidth - 10, LayoutObject.VirtualScrHeight - 140);
			gm.addObj(m_attackButtonLayoutObj);
			// Offset -70 from its parent anchor, so the button sits left of that point.
			m_guiAttackButton = new GuiButton(GuiImageIndex.IMAGE_NO.MAIN_AUTOSKILL_SEL, GuiImageIndex.IMAGE_NO.MAIN_AUTOSKILL_SEL, -70, 0, "ATTACK", 0, true);
			m_guiAttackButton.parent = m_attackButtonLayoutObj;
			for (int i = 0; i < m_windowButton.Length; i++) {
				// Buttons stack down from y = 10 in steps of 46, so button 2 sits at y = 102.
				GuiButton b = new GuiButton(GuiImageIndex.IMAGE_NO.OPTION_BASE02, GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL, LayoutObject.VirtualScrWidth - 210, 10 + i * 46, "MENU" + i, 10);
				gm.addObj(b);
				Text t = GuiManager.drawString(new String(WINDOW_BUTTON_LABEL[i]), 0, 0, 1);
				t.parent = b;
				// Centres the label on the button by shifting it back half its width and half its
				// height.
				t.setPosition(-t.stringWidth() / 2f, -t.stringHeight() / 2f);
				m_windowButton[i] = b;
			}
		}

		// 触れたのはメニューで、キャラクター操作 (世界へのタッチ) には渡さない
		public static void characterController_touchEventclear()
		{
			s_touchEventClear = true;
		}

		// このフレームのタッチがメニューに使われたか (印を消す)
		public static bool takeTouchEventClear()
		{
			bool clear = s_touchEventClear;
			// Reading the flag clears it, so only the first caller in a frame sees true.
			s_touchEventClear = false;
			return clear;
		}

		// 詠唱中に次に使うスキル. 無ければ -1
		public int getSkillStackId()
		{
			return m_skillStackId;
		}

		public void initSkillStackData()
		{
			m_skillStackId = -1;
		}

		// 積んだスキルを使う
		public void sendSkillStack()
		{
			SkillDataSet skill = m_iGDS.getSkillDataSetFromAll(m_skillStackId);
			// The stack is cleared before sending, so an unknown skill id is dropped rather than
			// retried.
			initSkillStackData();
			SendMessage sm = (SendMessage)InstanceManager.getInstance().getInstance(INSTANCEID.SENDMESSAGE);
			if (skill != null && sm != null) {
				sm.clientActionCommandNotify(m_iGDS.m_myPos, m_iGDS.getJumpCounter(), 65542, skill.m_id, skill.m_targetType, skill.m_name);
			}
		}

		// ウィンドウが開いている間はボタンを隠す. 押されたボタンのウィンドウを開く
		public void proceed()
		{
			bool show = m_iGDS.getExclusiveLayer() == null;
			for (int i = 0; i < m_windowButton.Length; i++) {
				m_windowButton[i].setDispFlag(0, show, true);
				// The selection is reset and the touch consumed even while a window is open. A
				// press on a hidden button therefore neither lingers nor reaches the world.
				if (!m_windowButton[i].isSelected()) continue;
				m_windowButton[i].reset();
				characterController_touchEventclear();
				if (show) openWindow(i);
			}
		}

		private void openWindow(int no)
		{
			if (m_iGDS.m_userActionLog != null) m_iGDS.m_userActionLog.addUserActionLog(UserActionLog.ActionType.MENU_OPEN, no, 0, 0, WINDOW_BUTTON_LABEL[no]);
			switch (no) {
			case WINDOW_ITEM:
				m_iGDS.openItemWindow(0);
				break;
			case WINDOW_GUILD:
				// Created once and reused. changeExclusiveLayer runs cleanup on it at each open.
				if (m_guildListWindow == null) m_guildListWindow = new CGuildListWindow();
				m_iGDS.changeExclusiveLayer(m_guildListWindow, GameDataSet.CTRLMODE_GUILD_LIST_WINDOW, true, CGuildListWindow.MODE_LIST);
				break;
			case WINDOW_FINDER:
				// 募集に参加中ならその状態 (マッチング中) を, でなければ募集の一覧を開く
				m_iGDS.m_finderWindow.requestFinder(m_iGDS.m_finderInfo.id >= 0 ? 1 : 0);
				break;
			case WINDOW_LOTTERY_GACHA:
				m_iGDS.openLotteryGachaWindow(0);
				break;
			case WINDOW_DRESSUP_GACHA:
				m_iGDS.openDressUpGachaWindow(0);
				break;
			}
		}

		public void release()
		{
			m_attackButtonLayoutObj.releaseWithChild();
			foreach (GuiButton b in m_windowButton) b.releaseWithChild();
		}
	}
}
