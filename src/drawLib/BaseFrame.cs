/*
 * Draws two common backgrounds: a sub-window frame at the origin with a centred title, and an icon
 * base at a given point.
 */
namespace drawLib
{
	/// <summary>
	/// よく使う枠: サブウィンドウの台紙とアイコンの下地.
	/// </summary>
	public class BaseFrame
	{
		// 380x520 のサブウィンドウ. タイトル画像を上端から titleY の所に中央寄せで置く
		public static void menuBase(GuiImageIndex.IMAGE_NO title, int titleY)
		{
			int w = GuiImage.getW(GuiImageIndex.IMAGE_NO.SUBWIN_FRAME);
			GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SUBWIN_FRAME, 0, 0, 0);
			// For example, a 380-wide frame and a 120-wide title give x = 130.
			GuiManager.drawImage(title, (w - GuiImage.getW(title)) / 2, titleY, 1);
		}

		public static void iconBaseDraw(int x, int y, int pri)
		{
			GuiManager.drawImage(GuiImageIndex.IMAGE_NO.ICON_OTHER_BASE2, x, y, pri);
		}
	}
}
