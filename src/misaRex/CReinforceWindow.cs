/*
 * Answers limit-break max level queries from a dictionary keyed by an item's nItemSrcId.
 */
namespace misaRex
{
	// 強化窓口. 限界突破の上限レベルを装備の元番号ごとに持つ (無ければ -1).
	public class CReinforceWindow
	{
		private System.Collections.Generic.Dictionary<int, int> m_limitBreakMaxLv = new System.Collections.Generic.Dictionary<int, int>();

		public int getLimitBreakSettingMaxLv(ItemDataSet item)
		{
			int lv;
			return item != null && m_limitBreakMaxLv.TryGetValue(item.nItemSrcId, out lv) ? lv : -1;
		}
	}
}
