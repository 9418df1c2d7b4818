/*
 * Measures multi-line strings and fits text to a width, using FontObject's per-character widths.
 * Lines are split on '\n': the box width is the widest line, and the height is the line count
 * times the font height. getBBoxSubString and insertCR instead walk the characters one by one,
 * adding up width.
 */
using System.Text;

namespace drawLib
{
	/// <summary>
	/// 文字列の大きさを測るフォント (Utilwl3d.FONT_TINY など).
	/// </summary>
	public class Font : FontObject
	{
		public Font(int size, int ascent) : base(size, ascent)
		{
		}

		// 一番長い行の幅
		public int getBBoxWidth(wrap.String str)
		{
			int w = 0;
			foreach (string line in split(str)) {
				int lw = stringWidth(line);
				if (lw > w) w = lw;
			}
			return w;
		}

		public int getBBoxHeight(wrap.String str)
		{
			// Null or empty text still splits into one line, so the height is at least one line.
			return split(str).Length * getHeight();
		}

		// 幅 maxW に入る先頭部分
		public wrap.String getBBoxSubString(wrap.String str, int maxW)
		{
			string s = (str == null) ? string.Empty : str.ToString();
			int w = 0;
			for (int i = 0; i < s.Length; i++) {
				w += charWidth(s[i]);
				// The character that pushes past maxW is left out; with 6-wide characters and maxW
				// 15, two fit (12) and the third (18) cuts.
				if (w > maxW) return new wrap.String(s.Substring(0, i));
			}
			return new wrap.String(s);
		}

		// 幅 width を超える所に改行を入れる
		public string insertCR(string text, int width)
		{
			StringBuilder sb = new StringBuilder();
			int w = 0;
			foreach (char c in text ?? string.Empty) {
				if (c == '\n') {
					w = 0;
				} else {
					int cw = charWidth(c);
					// The w > 0 test keeps at least one character on each line, even one wider
					// than width.
					if (w > 0 && w + cw > width) {
						sb.Append('\n');
						w = 0;
					}
					w += cw;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		private static string[] split(wrap.String str)
		{
			return ((str == null) ? string.Empty : str.ToString()).Split('\n');
		}
	}
}
