/*
 * Builds a popup menu from the saved game options and applies the choice once the dialog closes.
 * In game the menu is BGM then close. Outside the game it also has a connection-type item at index
 * 1, so index 1 means close in game. cleanup must run before openLayer, because it creates the
 * dialog that makeMenu uses.
 */
namespace misaRex
{
	using drawLib;
	using util;
	using String = wrap.String;

	/// <summary>
	/// 設定ウィンドウ. BGM と通信方式 (HTTP/TCP, ゲームの外からだけ) を選ぶ度に切り替えて保存し, 「閉じる」で閉じる.
	/// </summary>
	public class COptionWindow
	{
		private const int MSG_BGM = 1545;
		private const int MSG_HTTP = 1546;
		private const int MSG_CLOSE = 580;
		private MSPopupDialog m_dialog;
		private bool m_open;
		private bool m_inGame;

		public void cleanup()
		{
			m_open = false;
			// 描画の根ができてから作る
			if (m_dialog == null) m_dialog = new MSPopupDialog();
			m_dialog.Close();
		}

		/// <summary>inGame: ゲーム中から開く (キャラ選択からは false).</summary>
		public void initMenu(bool inGame) { m_inGame = inGame; }

		public bool openLayer(int index)
		{
			m_open = true;
			makeMenu(index);
			return true;
		}

		public bool IsOpen() { return m_open; }

		public void rotateSetting() { if (m_dialog != null) m_dialog.setCenterPos(); }

		private void makeMenu(int index)
		{
			GameOptionDataSet gods = (GameOptionDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEOPTIONDATASET);
			m_dialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.START_CENTERING);
			String bgm = Util.getGameMessage(MSG_BGM) + (gods.isEnableBgm() ? " ON" : " OFF");
			String http = Util.getGameMessage(MSG_HTTP) + (gods.isConnectionType() ? " HTTP" : " TCP");
			String close = Util.getGameMessage(MSG_CLOSE);
			m_dialog.SetSelectValue(m_inGame ? new String[] { bgm, close } : new String[] { bgm, http, close }, false, index);
			m_dialog.Open();
		}

		/// <summary>選んだ項目を切り替える. 閉じる (または戻る) で閉じる.</summary>
		public void keyEventProceed(MultiKeyInput key)
		{
			if (!m_open) return;
			m_dialog.KeyInput(key);
			if (m_dialog.IsOpen()) return;
			InstanceManager im = InstanceManager.getInstance();
			GameOptionDataSet gods = (GameOptionDataSet)im.getInstance(INSTANCEID.GAMEOPTIONDATASET);
			int sel = m_dialog.GetSelectIndex();
			// Choosing BGM or the connection type flips that saved flag and rebuilds the menu with
			// the cursor on the same item, so the window stays open. Any other index closes it.
			if (sel == 0)
			{
				gods.setEnableBgm(!gods.isEnableBgm());
				((mldUtil.MusicManager)im.getInstance(INSTANCEID.MUSIC_MANAGER)).SetFlag(gods.isEnableBgm());
			}
			else if (sel == 1 && !m_inGame)
			{
				gods.setConnectionType(!gods.isConnectionType());
			}
			// Options are saved whenever the dialog closes, even when the close item changed
			// nothing.
			gods.save();
			if (sel == 0 || (sel == 1 && !m_inGame)) makeMenu(sel);
			else m_open = false;
		}

		public void draw(Graphics g)
		{
			if (m_open) m_dialog.Draw(g, true, 0, 0);
		}
	}
}
