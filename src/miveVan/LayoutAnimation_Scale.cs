/*
 * Changes the target's scale once from one size to another and returns false at the end so it is
 * removed, leaving the end scale in place.
 */
using UnityEngine;

namespace miveVan
{
	/// <summary>
	/// from から to へ time 秒で拡大率を変える. 倍率 sx, sy を掛けた値で止まる.
	/// </summary>
	public class LayoutAnimation_Scale : LayoutAnimation
	{
		private float m_time;
		private float m_now;
		private Vector2 m_from;
		private Vector2 m_to;

		public LayoutAnimation_Scale(float time, Vector2 from, Vector2 to) : this(time, from, to, 1f, 1f)
		{
		}

		public LayoutAnimation_Scale(float time, Vector2 from, Vector2 to, float sx, float sy)
		{
			m_time = time;
			// sx and sy are applied up front: from (1,1) to (2,2) with sx and sy 0.5 runs from
			// (0.5,0.5) to (1,1).
			m_from = new Vector2(from.x * sx, from.y * sy);
			m_to = new Vector2(to.x * sx, to.y * sy);
		}

		internal override bool update(float dt)
		{
			if (!enable) return true;
			m_now += dt;
			float r = (m_time <= 0f) ? 1f : Mathf.Clamp01(m_now / m_time);
			m_target.setScale(m_from.x + (m_to.x - m_from.x) * r, m_from.y + (m_to.y - m_from.y) * r);
			return r < 1f;
		}
	}
}
