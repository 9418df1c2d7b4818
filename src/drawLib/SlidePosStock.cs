/*
 * Keeps one scroll position per list key. posSet overwrites any earlier value for that key.
 */
using System.Collections.Generic;

namespace drawLib
{
	/// <summary>
	/// 一覧の種類ごとに覚えておくスクロール位置.
	/// </summary>
	public class SlidePosStock
	{
		internal Dictionary<int, int> m_pos = new Dictionary<int, int>();

		public void posSet(int listCase, int pos)
		{
			m_pos[listCase] = pos;
		}
	}
}
