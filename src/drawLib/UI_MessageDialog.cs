/*
 * Shows a framed message box. It is either a plain notice with an optional animated waiting mark,
 * or a custom dialog with a row of buttons or a vertical list of choices. Callers set it up
 * through Clear, the setters, SetSelectValue or SetCalcSize, then call Open. Each frame, KeyInput
 * reads touch and keys and Draw renders the box. After IsOpen turns false, GetSelectIndex holds
 * the choice. Drawing and touch testing both take their rectangles from choiceRect and the world
 * transform of m_base, so the areas that are drawn and the areas that respond to touch are the
 * same.
 */
using System.Collections.Generic;
using miveVan;
using util;

namespace drawLib
{
	/// <summary>
	/// メッセージダイアログ. 文字列と、横に並ぶボタンまたは縦に並ぶ選択肢を出す.
	/// </summary>
	// KeyInput はタッチ (中で離す) と キー (左右/上下・決定・戻る) で選ばせ、決めると閉じる.
	// 戻るキーはボタンなら最後のボタン、選択肢なら -1 を選んだことにする.
	public class UI_MessageDialog
	{
		/// <summary>
		/// Clear takes a plain int, so these values can be combined with the centering bits. OFF
		/// and PLAIN set neither bit 4 nor bit 8.
		/// </summary>
		public enum Attribute
		{
			OFF = 0,
			PLAIN = 1,
		}

		// Clear の属性ビット (MSPopupDialog.DISPLAY_SETTING と同じ)
		protected const int ATTR_START_CENTERING = 4;
		/// <summary>
		/// Clear turns this bit into centered text lines. The start bit makes Open move the box to
		/// the screen center.
		/// </summary>
		protected const int ATTR_END_CENTERING = 8;
		/// <summary>
		/// Layout sizes in virtual screen units: the margin around the content, the height of one
		/// text row, the height of one button, and the smallest width SetCalcSize will choose.
		/// </summary>
		private const int PAD = 12;
		private const int LINE = 22;
		private const int BTN_H = 40;
		private const int MIN_W = 240;
		// 既定のボタン文字 (メッセージ表)
		private const int MSG_YES = 9001;
		/// <summary>
		/// Both ids are passed to Util.getGameMessage to get the default labels.
		/// </summary>
		private const int MSG_NO = 9002;
		/// <summary>
		/// Draw passes this value plus m_priOffset to GuiManager.pushSetting.
		/// </summary>
		private const int BASE_PRIORITY = 4500;

		/// <summary>
		/// m_custom decides whether buttons or choices are drawn, hit-tested and given room in the
		/// height. m_select is non-null only after SetSelectValue, and it switches the layout from
		/// a row of buttons to a vertical list.
		/// </summary>
		private bool m_open;
		private int m_attr;
		private int m_x = 90;
		private int m_y = 340;
		private int m_w = 300;
		private int m_h = 120;
		private int m_priOffset;
		private int m_rotX;
		private int m_rotY;
		private string m_str = string.Empty;
		private bool m_custom;
		private bool m_centering;
		private bool m_noWaitMark;
		private bool m_move;
		private List<string> m_button = new List<string>();
		private string[] m_select;
		private string m_title;
		/// <summary>
		/// After Escape on a list this is -1, so it is not always a valid index.
		/// </summary>
		private int m_selectIndex;
		private float m_openTime;
		/// <summary>
		/// This is the frame Open ran in. KeyInput ignores that frame, so the input that opened the
		/// dialog cannot also answer it.
		/// </summary>
		private int m_openFrame = -1;
		private bool m_ignoreTouch;		// 開いた時に続いていたタッチは使わない
		private LayoutObject m_base = new LayoutObject();

		public UI_MessageDialog()
		{
			// Starts with no attribute bits and the default two buttons. m_custom is false, so
			// those buttons stay hidden until SetCustomSelect(true).
			Clear((int)Attribute.OFF);
		}

		/// <summary>
		/// Position, size, rotation offsets and m_base are kept. Everything else about content and
		/// mode goes back to its default.
		/// </summary>
		public void Clear(int attr)
		{
			m_open = false;
			m_attr = attr;
			m_str = string.Empty;
			m_custom = false;
			m_centering = (attr & ATTR_END_CENTERING) != 0;
			m_noWaitMark = false;
			m_move = false;
			m_select = null;
			m_title = null;
			m_selectIndex = 0;
			m_priOffset = 0;
			// Two labels are loaded here, but they only appear once m_custom is set.
			SetDefaultYesNoButton();
		}

		public void Open()
		{
			m_open = true;
			m_openTime = UnityEngine.Time.time;
			m_openFrame = InputUnity.Frame;
			// If a touch is still down or was just released when the dialog opens, touch input
			// stays off until the screen is fully released (see KeyInput).
			m_ignoreTouch = InputUnity.CountPoint > 0 || InputUnity.Released;
			// Centering uses the current m_w and m_h, so set the size or call SetCalcSize before
			// Open.
			if ((m_attr & ATTR_START_CENTERING) != 0) setCenterPos();
		}

		public void Close()
		{
			m_open = false;
		}

		public bool IsOpen()
		{
			return m_open;
		}

		public void SetString(wrap.String str)
		{
			// The size is not recalculated here. Call SetCalcSize afterwards if the box should fit
			// the new text.
			m_str = (str == null) ? string.Empty : str.ToString();
		}

		public void SetXY(int x, int y) { m_x = x; m_y = y; }
		public void SetSize(int w, int h) { m_w = w; m_h = h; }
		public int GetPosX() { return m_x; }
		public int GetPosY() { return m_y; }
		public int GetSizeWidth() { return m_w; }
		public int GetSizeHeight() { return m_h; }
		public void SetCustomSelect(bool custom) { m_custom = custom; }
		public void SetCenteringMode(bool centering) { m_centering = centering; }
		public void SetNoDrawWaitMarkMode(bool noMark) { m_noWaitMark = noMark; }
		public void SetStringMove(bool move) { m_move = move; }
		public void SetPriorityOffset(int ofs) { m_priOffset = ofs; }
		public int GetPriorityOffset() { return m_priOffset; }
		public void SetSelectIndex(int index) { m_selectIndex = index; }
		public int GetSelectIndex() { return m_selectIndex; }
		/// <summary>
		/// Draw sets this object's position every frame, and the hit tests read its world
		/// transform.
		/// </summary>
		public LayoutObject getBaseObject() { return m_base; }

		// 回転後の表示のずれ
		public void rotateSetting(int ofsX, int ofsY)
		{
			// Draw adds these offsets to the position on top of the caller's offsets.
			m_rotX = ofsX;
			m_rotY = ofsY;
		}

		public void setCenterPos()
		{
			SetScreenCenterPos_Default(0, 0);
		}

		public void SetScreenCenterPos_Default(int ofsX, int ofsY)
		{
			// With a 640-wide virtual screen and m_w = 300, m_x becomes 170 + ofsX. The vertical
			// position is worked out the same way from the height.
			m_x = (LayoutObject.VirtualScrWidth - m_w) / 2 + ofsX;
			m_y = (LayoutObject.VirtualScrHeight - m_h) / 2 + ofsY;
		}

		public void SetButtonNum(int num)
		{
			while (m_button.Count < num) m_button.Add(string.Empty);
			// Pads the list with empty labels or trims it, so it ends with exactly num entries.
			if (m_button.Count > num) m_button.RemoveRange(num, m_button.Count - num);
		}

		public void SetButtonText(int index, wrap.String text)
		{
			// Writing past the end grows the list. Any gap buttons in between get empty labels.
			if (m_button.Count <= index) SetButtonNum(index + 1);
			m_button[index] = (text == null) ? string.Empty : text.ToString();
		}

		public void SetDefaultYesNoButton()
		{
			// Clearing the list first drops any extra buttons, so exactly two remain.
			SetButtonNum(0);
			SetButtonText(0, Util.getGameMessage(MSG_YES));
			SetButtonText(1, Util.getGameMessage(MSG_NO));
		}

		// 縦に並ぶ選択肢. lastIsTitle なら最後の要素を見出しにする
		public void SetSelectValue(wrap.String[] values, bool lastIsTitle, int index)
		{
			// With three values and lastIsTitle, n is 2: values[0] and values[1] become choices
			// and values[2] becomes the title. An empty array with lastIsTitle gives -1, and the
			// next line raises it to 0.
			int n = (values == null) ? 0 : values.Length - (lastIsTitle ? 1 : 0);
			m_select = new string[System.Math.Max(0, n)];
			// Null entries become empty strings, so drawing never meets a null label.
			for (int i = 0; i < m_select.Length; i++) m_select[i] = (values[i] == null) ? string.Empty : values[i].ToString();
			m_title = (lastIsTitle && values != null && values.Length > 0 && values[values.Length - 1] != null) ? values[values.Length - 1].ToString() : null;
			m_selectIndex = index;
			// The list is only drawn and handled when m_custom is on. The size is then refitted to
			// the current string.
			m_custom = true;
			SetCalcSize(null, 0, 0);
		}

		// 文字列 (null なら今の文字列) とボタン・選択肢が入る大きさにする
		public void SetCalcSize(wrap.String str, int addW, int addH)
		{
			string s = (str == null) ? m_str : str.ToString();
			Font f = wl3d.Utilwl3d.FONT_TINY;
			int maxW = LayoutObject.VirtualScrWidth - 20;
			// The width is measured on the unwrapped text with its color codes removed. Long text
			// therefore hits maxW and is wrapped when the lines are counted below.
			int tw = f.getBBoxWidth(normalize(s));
			if (m_title != null) tw = System.Math.Max(tw, f.getBBoxWidth(m_title));
			if (m_select != null) {
				// Each choice is measured with its own inner margins, because the choice
				// rectangles sit one PAD in from the box edge.
				foreach (string r in m_select) tw = System.Math.Max(tw, f.getBBoxWidth(r) + PAD * 2);
			}
			// Example: text 150 wide, no title and no choices gives 150 + 24 = 174, which is
			// raised to MIN_W, so the width is 240. If MIN_W were larger than maxW, maxW would
			// win.
			m_w = System.Math.Min(maxW, System.Math.Max(MIN_W, tw + PAD * 2 + addW));
			// This runs after m_w is updated, so textLines wraps at the new width. Example: 2 text
			// rows with custom buttons gives 24 + 44 + 52 = 120.
			m_h = PAD * 2 + (m_title != null ? LINE : 0) + textLines(s).Length * LINE + buttonArea() + addH;
		}

		//----------------------------------------------------------------

		public void KeyInput(MultiKeyInput key)
		{
			// Does nothing while closed, and skips the frame Open ran in.
			if (!m_open || m_openFrame == InputUnity.Frame) return;
			// Touch is turned back on only after no point is down and no release is pending.
			if (m_ignoreTouch && InputUnity.CountPoint == 0 && !InputUnity.Released) m_ignoreTouch = false;
			int n = choiceCount();
			// Notices without custom choices, or with an empty choice list, are handled here and
			// never run the choice code below.
			if (!m_custom || n == 0) {
				// ボタンの無いお知らせはタップか決定で閉じる (待ち表示は閉じない)
				if (m_noWaitMark && (key != null && key.oneCheckKey(InputManager.KeyCode.SELECT) || !m_ignoreTouch && baseHit() == 4)) Close();
				return;
			}
			// State 1 or 2 only moves the highlight. State 4 (released inside) picks the choice
			// and closes the dialog.
			for (int i = 0; i < n && !m_ignoreTouch; i++) {
				int st = choiceHit(i);
				if (st == 1 || st == 2) m_selectIndex = i;
				if (st == 4) {
					m_selectIndex = i;
					Close();
					return;
				}
			}
			if (key == null) return;
			bool vertical = m_select != null;
			if (key.repeatCheckKey(vertical ? InputManager.KeyCode.UP : InputManager.KeyCode.LEFT)) {
				// Both directions clamp, and both turn -1 into 0. Down or Right also stops at n -
				// 1.
				m_selectIndex = (m_selectIndex <= 0) ? 0 : m_selectIndex - 1;
			}
			if (key.repeatCheckKey(vertical ? InputManager.KeyCode.DOWN : InputManager.KeyCode.RIGHT)) {
				m_selectIndex = (m_selectIndex < 0) ? 0 : System.Math.Min(n - 1, m_selectIndex + 1);
			}
			// Select closes the dialog only when a valid index is highlighted. Otherwise the
			// Escape check still runs.
			if (key.oneCheckKey(InputManager.KeyCode.SELECT) && m_selectIndex >= 0 && m_selectIndex < n) {
				Close();
			} else if (key.oneCheckKey(InputManager.KeyCode.ESCAPE)) {
				// For a list the caller sees -1. For buttons it sees the last button, which is the
				// No button with the default labels.
				m_selectIndex = vertical ? -1 : n - 1;
				Close();
			}
		}

		public void Draw(Graphics g, bool focus, int ofsX, int ofsY)
		{
			if (!m_open) return;
			// KeyInput's hit tests use this position, so touch areas follow the position from the
			// most recent Draw.
			m_base.setPosition(m_x + ofsX + m_rotX, m_y + ofsY + m_rotY);
			// Must be paired with the popSetting at the end of Draw. The fills and texts below use
			// layers relative to this priority: 0 for the frame, 1 for the panel, 2 for the
			// choices and 3 for the text.
			GuiManPushData d = GuiManager.pushSetting("drawLib", BASE_PRIORITY + m_priOffset, m_base);
			GuiManager.fill(0, 0, m_w, m_h, 0, Graphics.getColorOfRGB(200, 190, 150));
			GuiManager.fill(2, 2, m_w - 4, m_h - 4, 1, Graphics.getColorOfRGB(30, 24, 16, 230));
			int white = Graphics.getColorOfRGB(255, 255, 255);
			int y = PAD;
			if (m_title != null) {
				GuiManager.text(new wrap.String(m_title), m_w / 2, y, 1f, 3, GuiManager.ANC_CT, Graphics.getColorOfRGB(255, 220, 120));
				y += LINE;
			}
			string[] lines = textLines(m_str);
			// Counts the text rows that fit between the title and the button area, with at least
			// one. Example: m_h 120, no title, buttons: (120 - 24 - 52) / 22 = 2.
			int room = System.Math.Max(1, (m_h - PAD * 2 - buttonArea() - (y - PAD)) / LINE);
			int first = 0;
			if (m_move && lines.Length > room) {
				// Scrolling moves one row every 2 seconds and wraps around. Example: 5 rows and
				// room for 2 gives 4 start rows; at 5 seconds the start row is 2 % 4 = 2, so rows
				// 2 and 3 show.
				first = (int)((UnityEngine.Time.time - m_openTime) / 2f) % (lines.Length - room + 1);
			}
			for (int i = first; i < lines.Length && i < first + room; i++) {
				if (m_centering) GuiManager.text(new wrap.String(lines[i]), m_w / 2, y, 1f, 3, GuiManager.ANC_CT, white);
				else GuiManager.text(new wrap.String(lines[i]), PAD, y, 1f, 3, GuiManager.ANC_LT, white);
				y += LINE;
			}
			if (!m_custom && !m_noWaitMark) {
				// 待ちの印: 点が増えていく
				int dots = (int)(UnityEngine.Time.time * 4f) % 4;
				GuiManager.text(new wrap.String(new string('.', dots)), m_w - PAD - 30, m_h - PAD - LINE, 1f, 3, GuiManager.ANC_LT, white);
			}
			int n = choiceCount();
			for (int i = 0; m_custom && i < n; i++) {
				float cx, cy, cw, ch;
				choiceRect(i, out cx, out cy, out cw, out ch);
				bool sel = (i == m_selectIndex);
				// The highlighted entry is the one matching m_selectIndex. An index of -1
				// highlights nothing.
				GuiManager.fill(cx, cy, cw, ch, 2, sel ? Graphics.getColorOfRGB(230, 170, 40) : Graphics.getColorOfRGB(90, 80, 60));
				string label = (m_select != null) ? m_select[i] : m_button[i];
				GuiManager.text(new wrap.String(label), cx + cw / 2, cy + ch / 2, 1f, 3, GuiManager.ANC_CC, white);
			}
			GuiManager.popSetting(d);
		}

		//----------------------------------------------------------------

		private int choiceCount()
		{
			return (m_select != null) ? m_select.Length : m_button.Count;
		}

		private int buttonArea()
		{
			if (!m_custom) return 0;
			// A list uses one row of BTN_H + 4 per choice, so 3 choices take 132. Buttons use one
			// row plus a margin.
			return (m_select != null) ? m_select.Length * (BTN_H + 4) : BTN_H + PAD;
		}

		// 選択肢 i の矩形 (ダイアログ左上から)
		private void choiceRect(int i, out float x, out float y, out float w, out float h)
		{
			h = BTN_H;
			if (m_select != null) {
				x = PAD;
				w = m_w - PAD * 2;
				// Rows are stacked up from the bottom margin. Example: m_h 200 with 3 choices puts
				// row 0 at y 60 and row 2 at y 148, so its bottom edge lands on 188 = m_h - PAD.
				y = m_h - PAD - (m_select.Length - i) * (BTN_H + 4) + 4;
			} else {
				int n = m_button.Count;
				// Buttons share the width with a PAD gap around each one. Example: m_w 300 with 2
				// buttons gives a width of 132 at x 12 and 156. Callers only pass i below the
				// button count, so n is at least 1 here.
				w = (m_w - PAD * (n + 1)) / (float)n;
				x = PAD + i * (w + PAD);
				y = m_h - PAD - BTN_H;
			}
		}

		private int choiceHit(int i)
		{
			float x, y, w, h, bx, by, sx, sy;
			choiceRect(i, out x, out y, out w, out h);
			m_base.world(out bx, out by, out sx, out sy);
			// The local rectangle is scaled and shifted by the world transform so it can be
			// compared with screen touch points.
			return TouchRect.hitState(bx + x * sx, by + y * sy, w * sx, h * sy);
		}

		private int baseHit()
		{
			float bx, by, sx, sy;
			m_base.world(out bx, out by, out sx, out sy);
			return TouchRect.hitState(bx, by, m_w * sx, m_h * sy);
		}

		private static string normalize(string s)
		{
			// 色の指定 (@cRRGGBB, @cdefault) は文字にしない
			return System.Text.RegularExpressions.Regex.Replace(s ?? string.Empty, "@c(default|[0-9A-Fa-f]{6})", "").Replace("@n", "\n");
		}

		private string[] textLines(string s)
		{
			s = normalize(s);
			if (s.Length == 0) return new string[0];
			// Wraps to the inner width, at least 40, then splits into rows. Empty text gives zero
			// rows, so no height is reserved for text.
			return wl3d.Utilwl3d.FONT_TINY.insertCR(s, System.Math.Max(40, m_w - PAD * 2)).Split('\n');
		}
	}
}
