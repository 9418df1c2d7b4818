/*
 * Holds a font's size and ascent and derives every character width from the size alone, with no
 * glyph metrics.
 */
namespace drawLib
{
	/// <summary>
	/// 文字の大きさ. 半角は高さの半分、全角は高さと同じ幅とする.
	/// </summary>
	public class FontObject
	{
		private int m_size;
		private int m_ascent;

		public FontObject(int size, int ascent)
		{
			m_size = size;
			m_ascent = ascent;
		}

		public int getHeight()
		{
			return m_size;
		}

		internal int getAscent()
		{
			return m_ascent;
		}

		internal int charWidth(char c)
		{
			// Code points below U+2000 and the halfwidth katakana block count as half width; size
			// 13 gives (13 + 1) / 2 = 7.
			bool half = c < 0x2000 || (c >= 0xff61 && c <= 0xff9f);
			return half ? (m_size + 1) / 2 : m_size;
		}

		// 改行を含まない文字列の幅
		internal int stringWidth(string s)
		{
			int w = 0;
			if (s != null) {
				foreach (char c in s) w += charWidth(c);
			}
			return w;
		}
	}
}
