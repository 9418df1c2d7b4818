/*
 * Hit-tests a rectangle placed relative to a parent layout object and draws images and text at
 * offsets from its top-left. hitCheck turns the parent's world position and scale into a
 * virtual-screen rectangle and asks hitState, which reacts only to touches that began inside it.
 * The button draw helpers call hitCheck again to pick a pushed image or darken the sprite while
 * pressed. With no parent, hit tests use the raw position, and drawing uses whatever parent
 * GuiManager currently holds.
 */
using miveVan;

namespace drawLib
{
	/// <summary>
	/// タッチを受ける矩形. 位置は親 (setParent) からの相対で、描画もその位置に置く.
	/// </summary>
	// hitCheck: 0 触れていない, 1 押した, 2 押している, 3 押したまま外へ出た, 4 中で離した.
	public class TouchRect
	{
		public int m_posx;
		public int m_posy;
		public int m_posw;
		public int m_posh;
		private string m_name;
		private LayoutObject m_parent;
		private bool m_enable = true;

		public TouchRect(string name)
		{
			m_name = name;
		}

		public void setParent(LayoutObject parent)
		{
			m_parent = parent;
		}

		public void setPos(int x, int y, int w, int h)
		{
			m_posx = x;
			m_posy = y;
			m_posw = w;
			m_posh = h;
		}

		public void getPos(ref int x, ref int y, ref int w, ref int h)
		{
			x = m_posx;
			y = m_posy;
			w = m_posw;
			h = m_posh;
		}

		public void setEnable(bool enable)
		{
			m_enable = enable;
		}

		public bool isEnable()
		{
			return m_enable;
		}

		public int hitCheck()
		{
			// A disabled rectangle reports 0, so isHitTouch is false and buttons draw their normal
			// image.
			if (!m_enable) return 0;
			float px = 0f, py = 0f, sx = 1f, sy = 1f;
			if (m_parent != null) m_parent.world(out px, out py, out sx, out sy);
			return hitState(px + m_posx * sx, py + m_posy * sy, m_posw * sx, m_posh * sy);
		}

		public int nowTouchInfo()
		{
			return hitCheck();
		}

		public bool isHitTouch()
		{
			int st = hitCheck();
			return st == 1 || st == 2;
		}

		// 仮想座標の矩形に対する今のタッチ (押し始めがこの中のものだけを見る)
		internal static int hitState(float x, float y, float w, float h)
		{
			// A zero-sized rectangle never hits, which lets callers switch a button off by setting
			// its size to 0.
			if (w <= 0f || h <= 0f) return 0;
			if (!inside(InputUnity.StartX, InputUnity.StartY, x, y, w, h)) return 0;
			bool now = inside(InputUnity.PointX, InputUnity.PointY, x, y, w, h);
			// On the release frame the result is 4 only when the point is still inside; otherwise
			// it is 0, so dragging out and letting go is no tap.
			if (InputUnity.Released) return now ? 4 : 0;
			if (InputUnity.CountPoint == 0) return 0;
			// A touch that began inside is 1 on its first frame, then 2 while inside and 3 once
			// outside.
			if (InputUnity.Pushed) return 1;
			return now ? 2 : 3;
		}

		private static bool inside(int px, int py, float x, float y, float w, float h)
		{
			// Raw input coordinates are converted to virtual-screen units before comparing.
			float vx = LayoutObject.toVirtualX(px);
			float vy = LayoutObject.toVirtualY(py);
			return vx >= x && vx < x + w && vy >= y && vy < y + h;
		}

		//----------------------------------------------------------------
		// 描画 (矩形の左上からの位置)

		public SpriteObject imageDraw(GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			GuiManPushData d = GuiManager.pushParent(m_parent ?? currentParent());
			SpriteObject s = GuiManager.image(no, m_posx + x, m_posy + y, 1f, pri, GuiManager.ANC_LT);
			GuiManager.popSetting(d);
			return s;
		}

		// 押している間は暗く描く
		public SpriteObject imageDrawButton(GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			SpriteObject s = imageDraw(no, x, y, pri);
			// Scales the colour to 60% while the rectangle is pressed.
			if (isHitTouch()) s.setColor(0.6f, 0.6f, 0.6f);
			return s;
		}

		public SpriteObject imageDrawBut(GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO pushed, int x, int y, int pri)
		{
			return imageDraw(isHitTouch() ? pushed : normal, x, y, pri);
		}

		// 矩形の大きさに引き伸ばす
		public SpriteObject drawScaledImage(GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			return drawScaledImageBut(no, no, x, y, m_posw, m_posh, pri);
		}

		public SpriteObject drawScaledImageBut(GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO pushed, int x, int y, int w, int h, int pri)
		{
			SpriteObject s = imageDraw(isHitTouch() ? pushed : normal, x, y, pri);
			// The pushed or normal image is stretched to w by h at the same offset from the
			// rectangle's corner.
			return GuiManager.stretch(s, m_posx + x, m_posy + y, w, h);
		}

		public Text msgDraw(wrap.String str, int color, int x, int y, int pri)
		{
			return msgDraw(str, color, x, y, GuiManager.ANC_LT, pri, 1f);
		}

		public Text msgDraw(wrap.String str, int color, int x, int y, int anchor, int pri, float scale)
		{
			GuiManPushData d = GuiManager.pushParent(m_parent ?? currentParent());
			Text t = GuiManager.text(str, m_posx + x, m_posy + y, scale, pri, anchor, color);
			GuiManager.popSetting(d);
			return t;
		}

		// 矩形の中央に (x, y ずらして) 置く
		public Text msgCenterDraw(wrap.String str, int color, int x, int y, int pri, float scale)
		{
			// Centre-anchored at half the size. For example, a 200x60 rectangle puts the text at
			// (100+x, 30+y) from its corner.
			return msgDraw(str, color, x + m_posw / 2, y + m_posh / 2, GuiManager.ANC_CC, pri, scale);
		}

		private static LayoutObject currentParent()
		{
			// Pushes null and pops at once only to read the parent recorded in the push data.
			GuiManPushData d = GuiManager.pushParent(null);
			GuiManager.popSetting(d);
			return d.m_parent;
		}
	}
}
