using System.Collections.Generic;

namespace drawLib
{
	/// <summary>
	/// UI の部品画像 (番号で呼ぶ) と枠の部品の割り当て. 画像は Resources の ui/parts_番号 から読む.
	/// </summary>
	public class UI_ResourceManager
	{
		private const int EMOTION_BASE = 200;
		private Dictionary<int, ImageHolder> m_image = new Dictionary<int, ImageHolder>();

		// 枠に部品 partsId を使わせる
		public void SetParts(DrawFrame frame, int partsId)
		{
			frame.m_parts = partsId;
		}

		public wrap.Image GetImage(int no)
		{
			ImageHolder h;
			if (!m_image.TryGetValue(no, out h)) {
				h = new ImageHolder();
				h.loadImage(new wrap.String("ui/parts_" + no + ".png"));
				m_image[no] = h;
			}
			return h.getImage();
		}

		// 感情アイコン emotion を (x, y) に描く
		public void drawEmotionIcon(Graphics g, int x, int y, int emotion)
		{
			wrap.Image img = GetImage(EMOTION_BASE + emotion);
			g.drawImage(img, x, y, 0, 0, img.getWidth(), img.getHeight());
		}
	}
}
