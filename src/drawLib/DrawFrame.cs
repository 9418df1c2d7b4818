/*
 * Holds a frame's position, size and parts number, and draws nine-slice frames from nine images.
 * Corners keep their image size, while edges and the centre stretch to fill the rest.
 */
namespace drawLib
{
	/// <summary>
	/// 枠. UI_ResourceManager.SetParts で部品を決め、位置と大きさを持つ.
	/// </summary>
	public class DrawFrame
	{
		internal int m_x;
		internal int m_y;
		internal int m_w;
		internal int m_h;
		internal int m_parts;

		public void setPos(int x, int y)
		{
			m_x = x;
			m_y = y;
		}

		public void setSize(int w, int h)
		{
			m_w = w;
			m_h = h;
		}

		// 9 枚の画像で (x, y, w, h) の枠を描く. 角はそのまま、辺と中は引き伸ばす
		public static void drawFrameIndex9(int x, int y, int w, int h, int pri,
			GuiImageIndex.IMAGE_NO tl, GuiImageIndex.IMAGE_NO tc, GuiImageIndex.IMAGE_NO tr,
			GuiImageIndex.IMAGE_NO cl, GuiImageIndex.IMAGE_NO cc, GuiImageIndex.IMAGE_NO cr,
			GuiImageIndex.IMAGE_NO bl, GuiImageIndex.IMAGE_NO bc, GuiImageIndex.IMAGE_NO br)
		{
			// Corner sizes come from the top-left, top-right and bottom-left images; the
			// bottom-right image's own size is not read.
			int lw = GuiImage.getW(tl), rw = GuiImage.getW(tr);
			int th = GuiImage.getH(tl), bh = GuiImage.getH(bl);
			// For example, w = 100 with a 16-wide left corner and a 12-wide right corner leaves cw
			// = 72 for the stretched middle column and puts the right column at x2 = x + 88.
			int cw = w - lw - rw, ch = h - th - bh;
			int x2 = x + w - rw, y2 = y + h - bh;
			GuiManager.drawImage(tl, x, y, pri);
			GuiManager.drawScaledImage(tc, x + lw, y, cw, th, pri);
			GuiManager.drawImage(tr, x2, y, pri);
			GuiManager.drawScaledImage(cl, x, y + th, lw, ch, pri);
			GuiManager.drawScaledImage(cc, x + lw, y + th, cw, ch, pri);
			GuiManager.drawScaledImage(cr, x2, y + th, rw, ch, pri);
			GuiManager.drawImage(bl, x, y2, pri);
			GuiManager.drawScaledImage(bc, x + lw, y2, cw, bh, pri);
			GuiManager.drawImage(br, x2, y2, pri);
		}
	}
}
