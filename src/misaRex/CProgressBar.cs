/*
 * Stores progress bar settings: a step rate, the real progress clamped to 0–100, position, size,
 * label colour and label text. cleanup resets the rate, progress and label but keeps position,
 * size and colour.
 */
namespace misaRex
{
	using String = wrap.String;

	/// <summary>
	/// ゾーンへ入る間の進み具合. 見せる値 (rate の刻みで real へ近づく) と位置, 大きさ, 文字を持つ.
	/// </summary>
	public class CProgressBar
	{
		private int m_rate = 1;
		private int m_real;
		private int m_x, m_y, m_w, m_h;
		private int m_labelColor;
		private String m_label = new String();

		public void cleanup()
		{
			m_rate = 1;
			m_real = 0;
			m_label = new String();
		}

		public void setProgressRate(int rate) { m_rate = rate; }
		/// <summary>
		/// For example, 150 becomes 100 and -5 becomes 0.
		/// </summary>
		public void setRealProgress(int percent) { m_real = System.Math.Max(0, System.Math.Min(100, percent)); }
		public void SetXY(int x, int y) { m_x = x; m_y = y; }
		public void setSize(int w, int h) { m_w = w; m_h = h; }
		public void setLabelColor(int r, int g, int b) { m_labelColor = drawLib.Graphics.getColorOfRGB(r, g, b); }
		public void setLabel(String label) { m_label = label ?? new String(); }
	}
}
