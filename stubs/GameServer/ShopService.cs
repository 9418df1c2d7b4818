// The stand-in's shops on the account: its money and the item vendor (vendor 0, which also buys the player's
// items). Each command checks the account (money, free slots, stacks), changes it, sends the inventory
// (SV_SYNC_ITEMDATA_LIST_NOTIFY) and answers with its result code and text.
using System.Collections.Generic;

namespace GameServer
{
	public class ShopService
	{
		public const int CL_VENDOR_COMMAND_NOTIFY = 0x00020E40, SV_VENDOR_DATA_NOTIFY = 0x00020E41, SV_VENDOR_COMMAND_RESULT = 0x00020E42;
		// Vendor commands (as the client's CItemShopWindow).
		public const int LIST = 0, BUY = 1, SELL = 2;
		public const int ITEM_VENDOR = 0;

		private static readonly Dictionary<Server, ShopService> s_services = new Dictionary<Server, ShopService>();
		private readonly Account m_account;
		private readonly ItemService m_inv;
		private readonly Dictionary<int, List<ItemService.Item>> m_vendors = new Dictionary<int, List<ItemService.Item>>();
		public int money = 1000;

		public static void register(Server s)
		{
			ShopService shop = new ShopService(s.getAccount());
			lock (s_services)
				s_services[s] = shop;
			s.setCommand(CL_VENDOR_COMMAND_NOTIFY, (session, r) => shop.vendor(session, r.readInt32(), r.readInt32(), r.readInt32(), r.readLong(), r.readInt32()));
		}

		/// <summary>The shops of that server (a test may look at the account's money).</summary>
		public static ShopService of(Server s)
		{
			lock (s_services)
				return s_services[s];
		}

		public ShopService(Account account)
		{
			m_account = account;
			m_inv = account.items;
			m_vendors[ITEM_VENDOR] = new List<ItemService.Item> {
				new ItemService.Item { src = 101, category = ItemService.CATEGORY_USE, maxStack = 99, name = "ポーション", comment = "HPを回復する", useTarget = 3, healHp = 50, buyPrice = 30, sellPrice = 5 },
				new ItemService.Item { src = 203, category = ItemService.CATEGORY_EQUIP, pointBits = 1, name = "ロングソード", comment = "長い剣", dmg = 20, delay = 40, durability = 60, durabilityMax = 60, buyPrice = 500, sellPrice = 100 },
				new ItemService.Item { src = 204, category = ItemService.CATEGORY_EQUIP, pointBits = 2, name = "木の盾", comment = "軽い盾", def = 3, durability = 30, durabilityMax = 30, buyPrice = 50, sellPrice = 10 },
			};
		}

		private WireWriter writeItems(WireWriter w, List<ItemService.Item> items)
		{
			w.writeInt32(items.Count);
			foreach (ItemService.Item i in items) i.write(w);
			return w;
		}

		/// <summary>List: vendor id, the money, whether it buys, the goods. Buy src x num; sell item id x num.</summary>
		private void vendor(Session s, int command, int vendorId, int src, long itemId, int num)
		{
			List<ItemService.Item> goods;
			if (!m_vendors.TryGetValue(vendorId, out goods)) { vendorResult(s, -1, "この店はありません"); return; }
			if (command == LIST)
			{
				s.send(SV_VENDOR_DATA_NOTIFY, writeItems(new WireWriter().writeInt32(vendorId).writeInt32(money).writeBool(true), goods));
				return;
			}
			if (command == SELL)
			{
				ItemService.Item item = m_inv.find(itemId);
				if (item == null || num <= 0 || num > item.stack * item.num || item.equipPoint != 0) { vendorResult(s, -2, "売れません"); return; }
				take(item, num);
				money += item.sellPrice * num;
				s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_inv.listBody());
				vendorResult(s, 0, item.name + "を" + num + "個売りました");
				return;
			}
			ItemService.Item g = goods.Find(i => i.src == src);
			int price = g == null ? 0 : g.buyPrice * num;
			string error = null;
			if (command != BUY || g == null || num <= 0) error = "その品は売っていません";
			else if (money < price) error = "ロンドが足りません";
			else if (!receive(g, num * g.stack)) error = "持ち物がいっぱいです";
			if (error != null) { vendorResult(s, -3, error); return; }
			money -= price;
			s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_inv.listBody());
			vendorResult(s, 0, g.name + "を" + num + "個買いました");
		}

		private void vendorResult(Session s, int result, string text)
		{
			s.send(SV_VENDOR_COMMAND_RESULT, new WireWriter().writeInt32(result).writeString(text).writeInt32(money));
		}

		// Units of the item out of the inventory (the rest stays as one stack).
		private void take(ItemService.Item item, int units)
		{
			int left = item.stack * item.num - units;
			if (left <= 0) m_inv.items.Remove(item);
			else { item.stack = left; item.num = 1; }
		}

		/// <summary>Puts units of the kind into the inventory: onto the held stack up to its cap, the rest in new slots. False (nothing changed) if the slots run short.</summary>
		private bool receive(ItemService.Item kind, int units)
		{
			ItemService.Item held = kind.maxStack > 1 ? m_inv.items.Find(i => i.src == kind.src && i.stack < i.maxStack) : null;
			int onHeld = held == null ? 0 : System.Math.Min(units, held.maxStack - held.stack);
			int per = System.Math.Max(1, kind.maxStack), rest = units - onHeld;
			if (m_inv.items.Count + (rest + per - 1) / per > m_inv.slotMax) return false;
			if (held != null) held.stack += onHeld;
			for (; rest > 0; rest -= per)
			{
				ItemService.Item i = kind.copy();
				i.stack = System.Math.Min(rest, per);
				i.num = 1;
				m_inv.add(i);
			}
			return true;
		}
	}
}
