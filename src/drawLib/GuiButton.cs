/*
 * Image button that checks its touch state once per input frame and swaps between its normal and
 * pushed atlas cells. checkHit is called both by GuiManager's render walk and by isSelected, and
 * it records the frame it last ran in. Hit testing uses the world position and scale that the
 * render walk stores on the object.
 */
using miveVan;

namespace drawLib
{
	/// <summary>
	/// 画像ボタン. 作った時の GuiManager の設定の親に付き、押している間は押下画像になる.
	/// </summary>
	// 中で離すと isSelected が true になり、reset まで残る.
	public class GuiButton : SpriteObject
	{
		public bool enable = true;
		private GuiImageIndex.IMAGE_NO m_normal;
		private GuiImageIndex.IMAGE_NO m_pushed;
		private bool m_selected;
		private int m_hitFrame = -1;

		public GuiButton(GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO pushed, int x, int y, string name, int pri)
			: this(normal, pushed, x, y, name, pri, false)
		{
		}

		// center: (x, y) をボタンの中心とする. false なら左上
		public GuiButton(GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO pushed, int x, int y, string name, int pri, bool center)
			: base(name)
		{
			m_normal = normal;
			m_pushed = pushed;
			setImage(normal);
			setWH(GuiImage.getW(normal), GuiImage.getH(normal));
			// Position is kept at the centre, so a top-left (x, y) is shifted by half the image
			// size.
			setPosition(center ? x : x + w / 2f, center ? y : y + h / 2f);
			// Placed non-transient, so the end-of-frame cleanup does not release the button.
			GuiManager.place(this, pri, false);
		}

		public bool isSelected()
		{
			checkHit();
			return m_selected;
		}

		public void reset()
		{
			m_selected = false;
		}

		private void setImage(GuiImageIndex.IMAGE_NO no)
		{
			renderer = GuiImage.page(GuiImage.getImageFileNo(no));
			setUV(GuiImage.getX(no), GuiImage.getY(no));
		}

		// 1 回の入力につき 1 度だけ判定する
		internal void checkHit()
		{
			// Prevents a second evaluation when the render walk and isSelected both call in the
			// same frame.
			if (m_hitFrame == InputUnity.Frame) return;
			m_hitFrame = InputUnity.Frame;
			int st = 0;
			if (enable && shown()) {
				float wx, wy, sx, sy;
				world(out wx, out wy, out sx, out sy);
				// Disabled, hidden or released buttons keep state 0 and show the normal image.
				st = TouchRect.hitState(wx - w * sx / 2, wy - h * sy / 2, w * sx, h * sy);
			}
			setImage((st == 1 || st == 2) ? m_pushed : m_normal);
			// States 1 and 2 show the pushed image; only state 4 sets the flag, and checkHit never
			// clears it.
			if (st == 4) m_selected = true;
		}

		private bool shown()
		{
			for (LayoutObject o = this; o != null; o = o.parent) {
				// Any hidden or released ancestor counts as not shown.
				if (o.hidden != 0 || o.m_released) return false;
			}
			return true;
		}
	}
}
