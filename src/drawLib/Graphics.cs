using miveVan;

namespace drawLib
{
	/// <summary>
	/// Java 風の描画先. 自分の色と反転指定を持ち、描いたものは GuiManager の今の設定に置く.
	/// </summary>
	// drawString の y は文字のベースライン.
	public class Graphics
	{
		private int m_color = -1;
		private int m_flip;

		public static int getColorOfRGB(int r, int g, int b)
		{
			return getColorOfRGB(r, g, b, 255);
		}

		public static int getColorOfRGB(int r, int g, int b, int a)
		{
			return ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public void setColor(int argb)
		{
			m_color = argb;
		}

		// 0: なし, 3: 左右反転, 4: 上下反転, 5: 両方
		public void setFlipMode(int mode)
		{
			m_flip = mode;
		}

		public void fillRect(int x, int y, int w, int h)
		{
			GuiManager.fill(x, y, w, h, 0, m_color);
		}

		public void drawLine(int x1, int y1, int x2, int y2)
		{
			GuiManager.drawLine(x1, y1, x2, y2, m_color);
		}

		public void drawString(wrap.String str, int x, int y)
		{
			GuiManager.text(str, x, y - wl3d.Utilwl3d.FONT_TINY_ASCENT, 1f, 0, GuiManager.ANC_LT, m_color);
		}

		// 画像の (sx, sy) から w x h を (x, y) に描く
		public void drawImage(wrap.Image img, int x, int y, int sx, int sy, int w, int h)
		{
			SpriteObject s = GuiManager.drawScaledImageDirect(img, x, y, w, h, sx, sy, w, h, 0);
			if (m_flip == 3 || m_flip == 5) s.scale_x = -1f;
			if (m_flip == 4 || m_flip == 5) s.scale_y = -1f;
		}
	}
}
