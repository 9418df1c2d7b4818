/*
 * Opens the gacha windows of the shared GameDataSet as exclusive layers. Each window is created on
 * first use and reused after that, with only the requested ID updated before each open. The
 * dress-up and special gachas share one window and differ only in control mode.
 */
namespace misaRex
{
	using String = wrap.String;

	/// <summary>
	/// GameDataSet のアイテムガチャ: おしゃれ/便利/宝具召喚のウィンドウを排他レイヤーで開く, 有料ポイントの名前.
	/// </summary>
	public partial class GameDataSet
	{
		private CDressUpGachaWindow m_dressUpGachaWindow;
		private CLotteryGachaWindow m_lotteryGachaWindow;

		/// <summary>おしゃれガチャ. gachaId 0 以下は既定のガチャ.</summary>
		public void openDressUpGachaWindow(int gachaId)
		{
			openDressUpGachaWindow(gachaId, CTRLMODE_DRESSUP_GACHA_WINDOW);
		}

		/// <summary>便利ガチャ. 専用のウィンドウは無く, おしゃれガチャの画面で開く.</summary>
		public void openSpecialGachaWindow(int gachaId)
		{
			openDressUpGachaWindow(gachaId, CTRLMODE_SPECIAL_GACHA_WINDOW);
		}

		private void openDressUpGachaWindow(int gachaId, int ctrlMode)
		{
			if (m_dressUpGachaWindow == null)
			{
				m_dressUpGachaWindow = new CDressUpGachaWindow();
			}
			m_dressUpGachaWindow.setOpenGachaId(gachaId);
			changeExclusiveLayer(m_dressUpGachaWindow, ctrlMode, true, 0);
		}

		/// <summary>宝具召喚. kind 1 はレア宝具召喚.</summary>
		public void openLotteryGachaWindow(int kind)
		{
			if (m_lotteryGachaWindow == null)
			{
				m_lotteryGachaWindow = new CLotteryGachaWindow();
			}
			m_lotteryGachaWindow.setOpenGachaId(kind);
			changeExclusiveLayer(m_lotteryGachaWindow, CTRLMODE_LOTTERY_GACHA_WINDOW, true, 0);
		}

		public String getAccountPointName()
		{
			// Both point names are fixed strings, and a new String is returned on every call.
			return new String("EKOポイント");
		}

		public String getAccountPointUnitName()
		{
			return new String("EKOpt");
		}
	}
}
