/*
 * Text node whose measured size is its widest line and its line count, each multiplied by the
 * node's own scale.
 */
using drawLib;

namespace miveVan
{
	/// <summary>
	/// 文字列 1 つ. 位置は左上. "\n" で改行する.
	/// </summary>
	public class Text : LayoutObject
	{
		public FontObject font = GuiManager.defaultFont;
		public string text = string.Empty;
		public float col_r = 1f;
		public float col_g = 1f;
		public float col_b = 1f;

		public Text()
		{
		}

		public void setColor(float r, float g, float b)
		{
			col_r = r;
			col_g = g;
			col_b = b;
		}

		// 拡大後の幅 (行の最大)
		public int stringWidth()
		{
			int w = 0;
			foreach (string line in lines()) {
				int lw = font.stringWidth(line);
				if (lw > w) w = lw;
			}
			return (int)(w * scale_x);
		}

		public int stringHeight()
		{
			// A trailing "\n" counts as one more empty line, since Split keeps it.
			return (int)(lines().Length * font.getHeight() * scale_y);
		}

		internal string[] lines()
		{
			return (text ?? string.Empty).Split('\n');
		}
	}
}
