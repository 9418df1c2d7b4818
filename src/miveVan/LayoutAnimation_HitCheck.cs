/*
 * Each frame tests the target sprite's drawn rectangle with TouchRect.hitState, tracks how long it
 * is held, and tints it with the pushed, selected or normal color in that order of priority.
 */
using drawLib;

namespace miveVan
{
	/// <summary>
	/// 付けた SpriteObject のタッチ判定. 押している間 selecting、その上で離すと selected (reset まで残る).
	/// </summary>
	public class LayoutAnimation_HitCheck : LayoutAnimation
	{
		public bool selecting;
		public bool selected;
		public bool longselecting;
		public float pushingTime;
		private const float LONG_TIME = 0.5f;
		private int m_type;
		private int m_normalCol = -1;
		private int m_pushedCol = -1;
		private int m_selectedCol = -1;

		public LayoutAnimation_HitCheck(int type)
		{
			m_type = type;
		}

		// 通常・押下中・選択後の色
		public void setPushedColor(int normal, int pushed, int selectedCol)
		{
			m_normalCol = normal;
			m_pushedCol = pushed;
			m_selectedCol = selectedCol;
		}

		public void reset()
		{
			selecting = false;
			selected = false;
			longselecting = false;
			pushingTime = 0f;
		}

		internal override bool update(float dt)
		{
			SpriteObject spr = m_target as SpriteObject;
			if (!enable || spr == null) return true;
			float sx = spr.m_wsx, sy = spr.m_wsy;
			// The rectangle is centered on the last drawn world position: w 100, scale 2 and m_wx
			// 240 give left 140 and width 200.
			int st = TouchRect.hitState(spr.m_wx - spr.w * sx / 2, spr.m_wy - spr.h * sy / 2, spr.w * sx, spr.h * sy);
			selecting = (st == 1 || st == 2);
			pushingTime = selecting ? pushingTime + dt : 0f;
			longselecting = pushingTime >= LONG_TIME;
			if (st == 4) selected = true;
			// Colors left at -1 come out white, since every byte of -1 is 0xff.
			spr.setColor(selecting ? m_pushedCol : (selected ? m_selectedCol : m_normalCol));
			return true;
		}
	}
}
