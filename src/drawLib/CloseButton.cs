/*
 * Draws the close button at the top right of a 380-wide window and reports hits on it. draw must
 * run first, because it sets the parent and position that pushCheck tests.
 */
using miveVan;

namespace drawLib
{
	/// <summary>
	/// サブウィンドウ右上の閉じるボタン. draw で今の設定の親に描き、pushCheck はその上で離したかを返す.
	/// </summary>
	public class CloseButton
	{
		private const int WINDOW_W = 380;
		private TouchRect m_rect = new TouchRect("CloseButton");

		public void draw(int pri)
		{
			GuiImageIndex.IMAGE_NO no = GuiImageIndex.IMAGE_NO.SUBWIN_CLOSE;
			GuiManPushData d = GuiManager.pushParent(null);
			GuiManager.popSetting(d);
			m_rect.setParent(d.m_parent);
			// For example, a 40-wide image is placed at x = 380 - 40 + 2 = 342.
			m_rect.setPos(WINDOW_W - GuiImage.getW(no) + 2, 0, GuiImage.getW(no), GuiImage.getH(no));
			m_rect.imageDrawBut(no, GuiImageIndex.IMAGE_NO.SUBWIN_CLOSE_SEL, 0, 0, pri);
		}

		public bool pushCheck()
		{
			// True only when hitCheck returns 4.
			return m_rect.hitCheck() == 4;
		}
	}
}
