namespace miveVan
{
	/// <summary>
	/// MenuListBase の、決定を読んだ側が取り消す版.
	/// </summary>
	public class MenuListBaseAnim : MenuListBase
	{
		public void ClearDecideItem()
		{
			m_DecideItem = -1;
		}
	}
}
