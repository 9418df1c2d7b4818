/*
 * Keeps one shared list of ints as a menu path, emptied by initalize.
 */
using System.Collections.Generic;

namespace drawLib
{
	/// <summary>
	/// 開いたメニューのたどった道. 画面の入り直しで空にする.
	/// </summary>
	public class MenuNavi
	{
		internal static List<int> s_path = new List<int>();

		public static void initalize()
		{
			s_path.Clear();
		}
	}
}
