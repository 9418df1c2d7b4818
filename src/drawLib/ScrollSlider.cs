/*
 * Reads horizontal drags in virtual units, at most once per input frame. playRL2 returns this
 * frame's movement once the drag threshold is passed. A release after a drag stores the total
 * movement from the press, and moveGet returns it until moveReset.
 */
using miveVan;

namespace drawLib
{
	/// <summary>
	/// 画面の横ドラッグを読む. playRL2 はこのフレームの移動量、playRL の後の moveGet は離した時の移動の合計.
	/// </summary>
	public class ScrollSlider
	{
		private const float SLIDE_START = 8f;

		public bool m_SlidFlag;		// ドラッグ中
		public bool EnableTouch = true;
		public bool Touched;		// 押している
		private float m_lastX;
		private float m_move;		// 離した時の横移動 (moveReset まで)
		private int m_frame = -1;
		private float m_delta;

		public void playRL(bool enable)
		{
			playRL2(enable);
		}

		public float playRL2(bool enable)
		{
			if (m_frame == InputUnity.Frame) return m_delta;
			m_frame = InputUnity.Frame;
			m_delta = 0f;
			if (!enable || !EnableTouch) {
				Touched = false;
				m_SlidFlag = false;
				return 0f;
			}
			float x = LayoutObject.toVirtualX(InputUnity.PointX);
			if (InputUnity.Pushed) {
				m_lastX = x;
				m_SlidFlag = false;
			}
			Touched = InputUnity.CountPoint > 0;
			if (Touched || InputUnity.Released) {
				float total = x - LayoutObject.toVirtualX(InputUnity.StartX);
				// Sliding starts once the point is 8 units from the press X. For example, a
				// release at 5 units is no slide and leaves m_move unchanged.
				if (!m_SlidFlag && System.Math.Abs(total) >= SLIDE_START) m_SlidFlag = true;
				if (m_SlidFlag) m_delta = x - m_lastX;
				m_lastX = x;
				if (InputUnity.Released) {
					if (m_SlidFlag) m_move = total;
					m_SlidFlag = false;
				}
			}
			return m_delta;
		}

		public float moveGet()
		{
			return m_move;
		}

		public void moveReset()
		{
			m_move = 0f;
		}
	}
}
