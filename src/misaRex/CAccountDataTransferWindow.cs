/*
 * Shows a two-button notice about moving the account and opens the migration page from GameDataSet
 * once the first button was chosen and the dialog has closed. initialize must run before
 * openLayer, proceed, isOpen or draw, because they all use m_dialog directly. proceed polls the
 * closed dialog every frame.
 */
namespace misaRex
{
	using drawLib;
	using util;

	/// <summary>
	/// アカウントの引き継ぎ. 日本語版で引き継ぎページ (strMigrationURL) がある時だけ使う.
	/// 開くと案内を出し, 「ページを開く」で引き継ぎページを開いて閉じる.
	/// </summary>
	public class CAccountDataTransferWindow
	{
		private MSPopupDialog m_dialog;

		private static GameDataSet gds()
		{
			return (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		}

		public static bool useAccountDataTransfer()
		{
			return BootOption.getAppliLanguage() == "ja" && gds() != null && gds().strMigrationURL != null;
		}

		// 描画の根ができてから作る
		public void initialize()
		{
			if (m_dialog == null) m_dialog = new MSPopupDialog();
			m_dialog.Close();
		}

		public bool openLayer(int type)
		{
			m_dialog.Clear((int)(MSPopupDialog.DISPLAY_SETTING.START_CENTERING | MSPopupDialog.DISPLAY_SETTING.END_CENTERING));
			m_dialog.SetString(Util.getGameMessage(1862));
			m_dialog.SetButtonText(0, Util.getGameMessage(1820));
			m_dialog.SetButtonText(1, Util.getGameMessage(1821));
			m_dialog.SetCustomSelect(true);
			m_dialog.SetCalcSize(null, 0, 0);
			m_dialog.Open();
			return true;
		}

		public bool isOpen() { return m_dialog.IsOpen(); }

		public void keyEventProceed(MultiKeyInput key) { m_dialog.KeyInput(key); }

		/// <summary>閉じた時に「ページを開く」なら引き継ぎページへ.</summary>
		public void proceed(float oneFrameSpeed)
		{
			// Resetting the selection to -1 makes the page open once per choice, rather than on
			// every frame while the dialog stays closed.
			if (!m_dialog.IsOpen() && m_dialog.GetSelectIndex() == 0)
			{
				gds().openWebString(gds().strMigrationURL, 1000003);
				m_dialog.SetSelectIndex(-1);
			}
		}

		public void draw(Graphics g) { m_dialog.Draw(g, true, 0, 0); }
	}
}
