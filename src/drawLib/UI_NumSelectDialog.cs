/*
 * Lets the user step a number between a minimum and a maximum, with wrap-around at both ends, and
 * then confirm or cancel. open clamps the values, resets the result and centers the fixed-size
 * box. proceed sets whether input is blocked. Each frame, keyInput turns touch releases on four
 * buttons, and key presses, into calls to press. The value only changes through press, and the
 * result is only set there too.
 */
using miveVan;
using util;

namespace drawLib
{
	/// <summary>
	/// 数を選ぶダイアログ. [-] [+] と 決定 / やめる. 上右キーで増やし、下左キーで減らす.
	/// </summary>
	// getResult: 1 決定, 2 取り消し, 0 まだ.
	public class UI_NumSelectDialog
	{
		public enum VALUE_TYPE
		{
			NUM_ITEM,
		}

		/// <summary>
		/// Fixed dialog size. All button rectangles are laid out inside it.
		/// </summary>
		private const int W = 300;
		private const int H = 170;
		/// <summary>
		/// Ids passed to Util.getGameMessage for the button and title text.
		/// </summary>
		private const int MSG_OK = 9003;
		private const int MSG_CANCEL = 9004;
		private const int MSG_TITLE = 9005;

		private bool m_open;
		private int m_value;
		private int m_min;
		private int m_max;
		private int m_result;
		private bool m_disable;
		/// <summary>
		/// Input in the same frame as open is ignored.
		/// </summary>
		private int m_openFrame = -1;
		private VALUE_TYPE m_type;
		private LayoutObject m_base = new LayoutObject();

		public void open(int init, int min, int max, VALUE_TYPE type)
		{
			m_min = min;
			// A max below min is raised to min, and init is clamped into range. Example: open(10,
			// 1, 5) starts at 5.
			m_max = System.Math.Max(min, max);
			m_value = System.Math.Max(m_min, System.Math.Min(m_max, init));
			m_type = type;
			m_result = 0;
			m_open = true;
			m_openFrame = InputUnity.Frame;
			// Centers the box once. It does not move again while open.
			m_base.setPosition((LayoutObject.VirtualScrWidth - W) / 2, (LayoutObject.VirtualScrHeight - H) / 2);
		}

		public bool isOpen() { return m_open; }
		public int getResult() { return m_result; }
		public int getNowValue() { return m_value; }

		public void close()
		{
			m_open = false;
		}

		/// <summary>
		/// Unlike close, this also resets the result, so getResult reads 0 again.
		/// </summary>
		public void cleanup()
		{
			m_open = false;
			m_result = 0;
		}

		// disable の間は入力を受けない
		public void proceed(float frame, bool disable)
		{
			m_disable = disable;
		}

		public void keyInput()
		{
			if (!m_open || m_disable || m_openFrame == InputUnity.Frame) return;
			for (int i = 0; i < 4; i++) {
				// A release inside any of the four buttons presses it. When this closes the
				// dialog, the m_open check below stops the keys from also acting.
				if (buttonHit(i) == 4) press(i);
			}
			MultiKeyInput key = GuiManager.keyInput();
			if (key == null || !m_open) return;
			// Up and Right both increase, and Down and Left both decrease. Repeat checks let a
			// held key keep stepping.
			if (key.repeatCheckKey(InputManager.KeyCode.UP) || key.repeatCheckKey(InputManager.KeyCode.RIGHT)) press(1);
			if (key.repeatCheckKey(InputManager.KeyCode.DOWN) || key.repeatCheckKey(InputManager.KeyCode.LEFT)) press(0);
			// Select is checked first, so Escape in the same frame is ignored.
			if (key.oneCheckKey(InputManager.KeyCode.SELECT)) press(2);
			else if (key.oneCheckKey(InputManager.KeyCode.ESCAPE)) press(3);
		}

		// 0: 減らす 1: 増やす 2: 決定 3: やめる
		private void press(int button)
		{
			// Stepping wraps around. Example: with min 1 and max 5, decreasing from 1 gives 5, and
			// increasing from 5 gives 1.
			if (button == 0) m_value = (m_value > m_min) ? m_value - 1 : m_max;
			if (button == 1) m_value = (m_value < m_max) ? m_value + 1 : m_min;
			if (button >= 2) {
				// Button 2 gives result 1 and button 3 gives result 2.
				m_result = button - 1;
				m_open = false;
			}
		}

		private static void buttonRect(int i, out int x, out int y, out int w, out int h)
		{
			w = (i < 2) ? 60 : 120;
			h = 40;
			// The minus and plus buttons are 60x40 at y 60, at x 20 and x 220. OK and Cancel are
			// 120x40 at y 115, at x 20 and x 160.
			x = (i < 2) ? ((i == 0) ? 20 : W - 80) : ((i == 2) ? 20 : W - 140);
			y = (i < 2) ? 60 : H - 55;
		}

		private int buttonHit(int i)
		{
			int x, y, w, h;
			float bx, by, sx, sy;
			buttonRect(i, out x, out y, out w, out h);
			m_base.world(out bx, out by, out sx, out sy);
			return TouchRect.hitState(bx + x * sx, by + y * sy, w * sx, h * sy);
		}

		public void draw(Graphics g, int pri)
		{
			if (!m_open) return;
			// Must be paired with the popSetting at the end of draw.
			GuiManPushData d = GuiManager.pushParent(m_base);
			int white = Graphics.getColorOfRGB(255, 255, 255);
			GuiManager.fill(0, 0, W, H, pri, Graphics.getColorOfRGB(200, 190, 150));
			GuiManager.fill(2, 2, W - 4, H - 4, pri + 1, Graphics.getColorOfRGB(30, 24, 16, 230));
			GuiManager.text(Util.getGameMessage(MSG_TITLE), W / 2, 14, 1f, pri + 2, GuiManager.ANC_CT, white);
			// Shows the current value next to the maximum, for example "3 / 5".
			GuiManager.text(new wrap.String(m_value + " / " + m_max), W / 2, 80, 1f, pri + 2, GuiManager.ANC_CC, Graphics.getColorOfRGB(255, 255, 0));
			wrap.String[] label = { new wrap.String("-"), new wrap.String("+"), Util.getGameMessage(MSG_OK), Util.getGameMessage(MSG_CANCEL) };
			for (int i = 0; i < 4; i++) {
				int x, y, w, h;
				buttonRect(i, out x, out y, out w, out h);
				int st = buttonHit(i);
				// A button is highlighted while its touch state is 1 or 2.
				GuiManager.fill(x, y, w, h, pri + 2, (st == 1 || st == 2) ? Graphics.getColorOfRGB(230, 170, 40) : Graphics.getColorOfRGB(90, 80, 60));
				GuiManager.text(label[i], x + w / 2, y + h / 2, 1f, pri + 3, GuiManager.ANC_CC, white);
			}
			GuiManager.popSetting(d);
		}
	}
}
