/*
 * Keeps the item instance id and source id for each of the 8 shortcut cells, and sends a use
 * command for an item taken from a shortcut.
 */
namespace misaRex
{
	// 道具のショートカット欄 (8 升). 升ごとに置いた道具の個体 id と元番号を持つ.
	public class CItemShortCutWindow
	{
		public const int CELL_MAX = 8;
		private long[] m_itemId = new long[CELL_MAX];
		private int[] m_srcId = new int[CELL_MAX];
		public long UnityItemIdGet(int cell)
		{
			// An out-of-range cell reads as 0, and writes to such a cell are ignored.
			return cell >= 0 && cell < CELL_MAX ? m_itemId[cell] : 0;
		}

		public void UnityItemSet(int cell, long itemId, int srcId)
		{
			if (cell < 0 || cell >= CELL_MAX) return;
			m_itemId[cell] = itemId;
			m_srcId[cell] = srcId;
		}

		// ショートカットから道具を使う. 使えない時は送らない
		public void checkShortCutItem(ItemDataSet item)
		{
			GameDataSet gds = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
			// A null item, or one that GameDataSet's use-limit check refuses, sends nothing.
			if (item == null || !gds.checkUseItemLimit(item, true)) return;
			SendMessage send = (SendMessage)InstanceManager.getInstance().getInstance(INSTANCEID.SENDMESSAGE);
			// Sends item command 3 with the item's instance id at the current target group and id.
			send.clientItemCommandNotify(3, item.lItemId, gds.m_nowTargetGroup, gds.m_nowTargetId);
		}
	}
}
