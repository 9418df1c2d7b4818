/*
 * Moves the target between two points and swaps the ends each time a leg finishes while loops
 * remain.
 */
using UnityEngine;

namespace miveVan
{
	/// <summary>
	/// from から to へ time 秒で位置を動かす. ループ指定で往復する.
	/// </summary>
	public class LayoutAnimation_Position : LayoutAnimation
	{
		private float m_time;
		private float m_now;
		private Vector2 m_from;
		private Vector2 m_to;
		private int m_loop;

		public LayoutAnimation_Position(float time, Vector2 from, Vector2 to)
		{
			m_time = time;
			m_from = from;
			m_to = to;
		}

		// 往復の回数. -1 で無限
		public void setLoop(int loop)
		{
			m_loop = loop;
		}

		internal override bool update(float dt)
		{
			if (!enable) return true;
			m_now += dt;
			// With m_loop n there are n+1 legs, and -1 never stops; the loop also handles a dt
			// spanning several legs, so time 1, loop 1, now 1.2 swaps once and continues at 0.2.
			while (m_time > 0f && m_now >= m_time && m_loop != 0) {
				m_now -= m_time;
				Vector2 t = m_from; m_from = m_to; m_to = t;
				if (m_loop > 0) m_loop--;
			}
			float r = (m_time <= 0f) ? 1f : Mathf.Clamp01(m_now / m_time);
			m_target.setPosition(m_from.x + (m_to.x - m_from.x) * r, m_from.y + (m_to.y - m_from.y) * r);
			return r < 1f || m_loop != 0;
		}
	}
}
