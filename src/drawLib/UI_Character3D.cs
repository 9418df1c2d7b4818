/*
 * Manages the frame of a 3D character view. While open, keyEventProceed hit-tests the frame on
 * each call and rotates while it is pressed. A short tap steps to the next zoom mode allowed by
 * the bit mask. draw outlines the frame, shifted right by the zoom offset when SIDE_R is set in a
 * zoom mode.
 */
namespace drawLib
{
	using util;

	/// <summary>
	/// ３Ｄ人物着せ替えの枠. 枠を叩くと setZoomModeBits で許されたモードへ順に移り、横に引くと向きを回す.
	/// </summary>
	public class UI_Character3D
	{
		public enum ZOOM_MODE { NORMAL, ZOOM, DETAIL }
		public enum ZOOM_TYPE { NONE, ZOOM, SIDE_R }

		private const int DEF_W = 123, DEF_H = 160;
		private int m_x, m_y, m_w = DEF_W, m_h = DEF_H;
		private ZOOM_MODE m_zoomMode = ZOOM_MODE.NORMAL;
		private ZOOM_TYPE m_zoomType = ZOOM_TYPE.NONE;
		private int m_zoomOffset;
		private int m_zoomModeBits = 1;
		private float m_rotY;
		private bool m_pushing;
		private bool m_open;
		private TouchRect m_touch = new TouchRect("character3d");

		public void initialize(int x, int y, int w, int h, bool zoom)
		{
			m_open = true;
			setPos(x, y);
			setSize(w, h);
			m_zoomMode = zoom ? ZOOM_MODE.ZOOM : ZOOM_MODE.NORMAL;
			m_rotY = 0f;
		}

		public void close()
		{
			m_open = false;
			m_pushing = false;
		}

		public void setPos(int x, int y) { m_x = x; m_y = y; }

		// -1 は既定の大きさ
		public void setSize(int w, int h)
		{
			// Any negative size falls back to the default of 123 by 160.
			m_w = w < 0 ? DEF_W : w;
			m_h = h < 0 ? DEF_H : h;
		}

		// bit n が立っているモード n だけを巡る. 今のモードが外れたら基本へ戻す
		public void setZoomModeBits(int bits)
		{
			// Bit 0 is always forced on, so NORMAL stays reachable and the search loop in
			// keyEventProceed ends. For example, bits 4 becomes 5, cycling NORMAL and DETAIL.
			m_zoomModeBits = bits | 1;
			if ((m_zoomModeBits & (1 << (int)m_zoomMode)) == 0) m_zoomMode = ZOOM_MODE.NORMAL;
		}

		public bool isZoomMode() { return m_zoomMode != ZOOM_MODE.NORMAL; }
		public ZOOM_MODE getZoomMode() { return m_zoomMode; }
		public int getZoomType() { return isZoomMode() ? (int)m_zoomType : (int)ZOOM_TYPE.NONE; }

		public void setZoomType(ZOOM_TYPE type, int offset)
		{
			m_zoomType = type;
			m_zoomOffset = offset;
		}

		public bool isPushing() { return m_pushing; }

		// 枠の中の操作を受けたら true
		public bool keyEventProceed(MultiKeyInput mkeyInput)
		{
			if (!m_open) return false;
			// The touch area moves with the drawn frame, so the SIDE_R offset applies to both.
			m_touch.setPos(m_x + (m_zoomType == ZOOM_TYPE.SIDE_R && isZoomMode() ? m_zoomOffset : 0), m_y, m_w, m_h);
			int hit = m_touch.hitCheck();
			m_pushing = hit == 1 || hit == 2;
			if (m_pushing)
			{
				// Each pressed call adds a tenth of the distance from the press X. Held 50 units
				// away, that adds 5 per call.
				m_rotY += (miveVan.InputUnity.PointX - miveVan.InputUnity.StartX) * 0.1f;
			}
			if (hit != 4) return m_pushing;
			// A release less than 10 units from the press X counts as a tap. For example, from
			// NORMAL with bits 5 the next mode is DETAIL, because ZOOM is skipped.
			if (System.Math.Abs(miveVan.InputUnity.PointX - miveVan.InputUnity.StartX) < 10f)
			{
				int next = (int)m_zoomMode;
				do { next = (next + 1) % 3; } while ((m_zoomModeBits & (1 << next)) == 0);
				m_zoomMode = (ZOOM_MODE)next;
			}
			return true;
		}

		public void proceed(float oneFrameSpeed)
		{
			// Keeps the rotation within -360 to 360.
			m_rotY %= 360f;
		}

		public void draw(Graphics g, int pri)
		{
			if (!m_open) return;
			int x = m_x + (m_zoomType == ZOOM_TYPE.SIDE_R && isZoomMode() ? m_zoomOffset : 0);
			DrawUtility.drawLineHW(GuiImageIndex.IMAGE_NO.ITEM_PARAM_FRAME, x, m_y, m_w, m_h, pri);
		}
	}
}
