/*
 * Stores marked-up text and turns it into lines of coloured runs for drawing. layout scans the
 * string once and handles "@n", "@c" colour codes and raw '\n'. It wraps when the next character
 * would pass the width, and starts a new Run whenever the colour or the line changes. draw calls
 * layout again on every call, then sends each run to GuiManager.text. It starts at startLine and
 * stops at maxLine or at the bottom of the box.
 */
using System.Collections.Generic;
using System.Globalization;

namespace drawLib
{
	/// <summary>
	/// 書式付きの文字列. "@cRRGGBB" でそれ以降の色、"@cdefault" で描画時の色に戻し、"@n" で改行する.
	/// </summary>
	// 幅を超える行は折り返す.
	public class FormatText
	{
		private wrap.String m_text = new wrap.String();

		// 1 行の中の同じ色の部分
		internal class Run
		{
			public string text;
			public int color;
			public int x;
		}

		public void clear()
		{
			m_text = new wrap.String();
		}

		public bool empty()
		{
			return m_text.Length() == 0;
		}

		public void setText(wrap.String text)
		{
			m_text = (text == null) ? new wrap.String() : text;
		}

		public wrap.String getText()
		{
			return m_text;
		}

		// (x, y) から幅 w, 高さ h に描く. 行間 lineSpace, scale 倍. startLine 行目から maxLine 行 (-1 で全部)
		public void draw(FontObject font, int color, int x, int y, int w, int h, int lineSpace, int align, float scale,
			int startLine, int scrollY, int maxLine, bool shadow, bool edge, bool bold, bool center, int pri)
		{
			// The wrap width is divided by scale because layout measures unscaled widths; a
			// 200-wide box at scale 2 wraps at 100.
			List<List<Run>> lines = layout(font, color, (scale > 0f) ? w / scale : w);
			float lineH = font.getHeight() * scale + lineSpace;
			int n = 0;
			for (int i = System.Math.Max(0, startLine); i < lines.Count; i++) {
				if (maxLine >= 0 && n >= maxLine) break;
				float ly = y - scrollY + n * lineH;
				// Allowing one extra lineSpace lets the last line's trailing gap hang past the box
				// without dropping the line.
				if (h > 0 && ly + lineH > y + h + lineSpace) break;
				int lw = 0;
				// Ends with the last run's right edge, which is the line width, because runs are
				// added in x order.
				foreach (Run r in lines[i]) lw = r.x + font.stringWidth(r.text);
				// Only centring is offered; any other align value leaves the line at the left
				// edge.
				float ox = (center || align == 1) ? (w - lw * scale) / 2f : 0f;
				foreach (Run r in lines[i]) {
					GuiManager.text(new wrap.String(r.text), x + ox + r.x * scale, ly, scale, pri, GuiManager.ANC_LT, r.color);
				}
				n++;
			}
		}

		// 行ごとの色分けした部分に分ける. maxW (拡大前) で折り返す
		internal List<List<Run>> layout(FontObject font, int color, float maxW)
		{
			List<List<Run>> lines = new List<List<Run>>();
			List<Run> line = new List<Run>();
			lines.Add(line);
			string s = m_text.ToString();
			int col = color;
			int x = 0;
			Run run = null;
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '@' && i + 1 < s.Length && s[i + 1] == 'n') {
					line = new List<Run>();
					lines.Add(line);
					x = 0;
					run = null;
					i++;
					continue;
				}
				if (s[i] == '@' && i + 1 < s.Length && s[i + 1] == 'c') {
					int rgb;
					if (string.CompareOrdinal(s, i + 2, "default", 0, 7) == 0) {
						col = color;
						// Together with the loop's own increment this skips all nine characters of
						// "@cdefault".
						i += 8;
						run = null;
						continue;
					}
					// A colour code needs six hex digits after "@c", and alpha is forced to ff;
					// "@c00FF00" gives 0xFF00FF00. If parsing fails, the '@' falls through and is
					// drawn as an ordinary character.
					if (i + 8 <= s.Length && int.TryParse(s.Substring(i + 2, 6), NumberStyles.HexNumber, null, out rgb)) {
						col = (int)(0xff000000 | (uint)rgb);
						i += 7;
						run = null;
						continue;
					}
				}
				int cw = font.charWidth(s[i]);
				// Wrapping only happens once the line has content, so a single over-wide character
				// still sits alone on its line.
				if (s[i] == '\n' || (x > 0 && x + cw > maxW)) {
					line = new List<Run>();
					lines.Add(line);
					x = 0;
					run = null;
					if (s[i] == '\n') continue;
				}
				// A null run means the next character opens a new Run at the current x, in the
				// current colour.
				if (run == null) {
					run = new Run();
					run.text = string.Empty;
					run.color = col;
					run.x = x;
					line.Add(run);
				}
				run.text += s[i];
				x += cw;
			}
			return lines;
		}
	}
}
