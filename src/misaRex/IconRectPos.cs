/*
 * Holds a mutable screen position as two public ints.
 */
namespace misaRex
{
	/// <summary>アイコンを置く画面上の位置.</summary>
	public class IconRectPos
	{
		public int m_posx;
		public int m_posy;

		public IconRectPos(int x, int y)
		{
			m_posx = x;
			m_posy = y;
		}
	}
}
