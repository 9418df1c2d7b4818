/*
 * Decodes item sync messages into the shared GameDataSet item list. A list message replaces the
 * list outright; an operation message edits a copy by item id and stores it back with recomputed
 * kit totals. Both then refresh the heal item source id and notify observers, while a command
 * result only stores its code and text and clears m_ItemConnectFlg.
 */
namespace misaRex
{
	using util;

	// 同期の受信. 一覧通知: 枠数, コンプライキット数, セパレートキット数, 件数, 各アイテム (ItemDataSet.read).
	// 操作通知: 種類 (0 追加か差し替え, 1 削除), 追加ならアイテム, 削除なら id (long).
	public partial class SyncItemManager
	{
		public const int OPERATION_PUT = 0, OPERATION_DELETE = 1;
		private wrap.String m_lastResultMessage = new wrap.String("");
		private int m_lastResult;

		/// <summary>
		/// Adding the same observer twice keeps one entry, so it is notified once.
		/// </summary>
		public void addObserver(observer.ISyncItemManagerObserver o) { if (!m_observers.Contains(o)) m_observers.Add(o); }
		public void removeObserver(observer.ISyncItemManagerObserver o) { m_observers.Remove(o); }
		public wrap.String getLastResultMessage() { return m_lastResultMessage; }
		public int getLastResult() { return m_lastResult; }

		private static GameDataSet gds() { return (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET); }

		public void recvSyncItemDataList(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			int slotMax = ba.readInt32(), comp = ba.readInt32(), sep = ba.readInt32();
			ItemDataSet[] list = new ItemDataSet[ba.readInt32()];
			for (int i = 0; i < list.Length; i++) list[i] = ItemDataSet.read(ba);
			gds().setItemList(list, slotMax, comp, sep);
			gds().updateHealItemSrcId();
			// Observers are walked over a copy, so one may add or remove observers from inside its
			// callback.
			foreach (observer.ISyncItemManagerObserver o in m_observers.ToArray()) o.onSyncItemList();
		}

		public void recvSyncItemDataOperation(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			GameDataSet g = gds();
			int op = ba.readInt32();
			System.Collections.Generic.List<ItemDataSet> list = new System.Collections.Generic.List<ItemDataSet>(g.m_itemList ?? new ItemDataSet[0]);
			long id;
			if (op == OPERATION_DELETE)
			{
				// The id arrives as a high and a low 32-bit word; the uint cast keeps a negative
				// low word from sign-extending over the high half, so high 1 and low -1 give
				// 0x1FFFFFFFF.
				id = ((long)ba.readInt32() << 32) | (uint)ba.readInt32();
				g.m_itemWindow.itemShortcutDelete(id);
				list.RemoveAll(d => d != null && d.lItemId == id);
			}
			else
			{
				ItemDataSet item = ItemDataSet.read(ba);
				id = item.lItemId;
				// An item whose id is already held replaces that entry in place and keeps its
				// position; otherwise it is appended.
				int i = list.FindIndex(d => d != null && d.lItemId == id);
				if (i < 0) list.Add(item); else list[i] = item;
			}
			// 操作通知には輝石の数が無いので, 持ち物から数え直す (捨てる・使うの後も一覧通知と合う)
			int comp = 0, sep = 0;
			foreach (ItemDataSet d in list)
			{
				if ((d.nUseFlag & GameDataSet.ITEM_USE_FLAG_BIT_DU_COMP_KIT) != 0) comp += d.nStackCnt * d.nItemNum;
				if ((d.nUseFlag & GameDataSet.ITEM_USE_FLAG_BIT_DU_SEP_KIT) != 0) sep += d.nStackCnt * d.nItemNum;
			}
			// The slot maximum is carried over from the stored list, since an operation message
			// has none.
			g.setItemList(list.ToArray(), g.getItemSlotMax(), comp, sep);
			g.updateHealItemSrcId();
			foreach (observer.ISyncItemManagerObserver o in m_observers.ToArray()) o.onSyncItemOperation(op, id);
		}

		/// <summary>アイテムの各コマンドの結果 (結果コード, 文): 待ちを解く.</summary>
		public void recvItemCommandResult(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			m_lastResult = ba.readInt32();
			m_lastResultMessage = ba.readString();
			gds().m_ItemConnectFlg = false;
		}
	}
}
