namespace drawLib
{
	/// <summary>
	/// 描画の小物 (伸ばした帯, ゲージ) と、点滅効果の設定.
	/// </summary>
	public class DrawUtility
	{
		public class EffectParam
		{
			public int EffectMove;		// 1 フレームに進める量
			public int EffectCount;		// 一巡りの長さ
		}

		public EffectParam m_EffectParam = new EffectParam();
		public EffectParam m_EffectEditParam = new EffectParam();

		// 帯の画像を w x h に伸ばして描く
		public static void drawLineHW(GuiImageIndex.IMAGE_NO no, int x, int y, int w, int h, int pri)
		{
			GuiManager.drawScaledImage(no, x, y, w, h, pri);
		}

		// value / max のゲージ. 上半分 col0、下半分 col1、残りは colBack. backPri, barPri は priority
		public static void drawBar(Graphics g, int x, int y, int w, int h, int value, int max, int col0, int col1, int colBack, int backPri, int barPri)
		{
			int len = (max <= 0) ? 0 : (int)((long)w * System.Math.Max(0, System.Math.Min(value, max)) / max);
			GuiManager.fill(x, y, w, h, backPri, colBack);
			if (len <= 0) return;
			int top = (h + 1) / 2;
			GuiManager.fill(x, y, len, top, barPri, col0);
			if (h > top) GuiManager.fill(x, y + top, len, h - top, barPri, col1);
		}
	}
}
