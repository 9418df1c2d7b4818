namespace miveVan
{
	/// <summary>
	/// MenuListBase の 1 行. 位置は行の中心、w, h は行の当たりの大きさ.
	/// </summary>
	public class RectObject : LayoutObject
	{
		public int w;
		public int h;
		internal object m_item;
	}
}
