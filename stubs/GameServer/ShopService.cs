// The stand-in's shops on the account: its money, the item vendor (vendor 0, which also buys the player's items),
// the paid-item vendors 900001/900002 (the dress-up stones, sold for paid points only), the delivery box with items
// waiting, and the repair of an item's durability at a cost per point. Each command checks the account (money, paid
// points, free slots, stacks), changes it, sends the inventory (SV_SYNC_ITEMDATA_LIST_NOTIFY) and answers with its
// result code and text.
using System.Collections.Generic;

namespace GameServer
{
	public class ShopService
	{
		public const int CL_VENDOR_COMMAND_NOTIFY = 0x00020E40, SV_VENDOR_DATA_NOTIFY = 0x00020E41, SV_VENDOR_COMMAND_RESULT = 0x00020E42;
		public const int SV_VENDOR_PAYITEM_DATA_NOTIFY = 0x00020E43, CL_DELIVERY_ITEMLIST_REQUEST = 0x00020EB0, SV_DELIVERY_ITEMLIST_RESULT = 0x00020EB1;
		public const int CL_DELIVERY_ITEM_COMMAND_REQUEST = 0x00020EB2, SV_DELIVERY_ITEM_COMMAND_RESULT = 0x00020EB3;
		public const int CL_REPAIR_ITEM_COMMAND_REQUEST = 0x00031000, SV_REPAIR_ITEM_COMMAND_RESULT = 0x00031001, SV_REPAIR_ITEM_COSTRATE_NOTIFY = 0x00031002;
		// Vendor commands, the delivery box's one command, repair commands (as the client's CItemShopWindow).
		public const int LIST = 0, BUY = 1, SELL = 2, TAKE = 0, COSTRATE = 0, REPAIR = 1;
		public const int ITEM_VENDOR = 0, COMP_KIT_VENDOR = 900001, SEP_KIT_VENDOR = 900002;

		private static readonly Dictionary<Server, ShopService> s_services = new Dictionary<Server, ShopService>();
		private readonly Account m_account;
		private readonly ItemService m_inv;
		private readonly Dictionary<int, List<ItemService.Item>> m_vendors = new Dictionary<int, List<ItemService.Item>>();
		public readonly List<ItemService.Item> deliveryBox = new List<ItemService.Item>();
		public int repairCostRate = 5;
		private long m_nextBoxId = 8001;

		public static void register(Server s)
		{
			ShopService shop = new ShopService(s.getAccount());
			lock (s_services)
				s_services[s] = shop;
			s.setCommand(CL_VENDOR_COMMAND_NOTIFY, (session, r) => shop.vendor(session, r.readInt32(), r.readInt32(), r.readInt32(), r.readLong(), r.readInt32()));
			s.setCommand(CL_DELIVERY_ITEMLIST_REQUEST, (session, r) => session.send(SV_DELIVERY_ITEMLIST_RESULT, shop.writeItems(new WireWriter(), shop.deliveryBox)));
			s.setCommand(CL_DELIVERY_ITEM_COMMAND_REQUEST, (session, r) => shop.delivery(session, r.readInt32(), r.readLong(), r.readInt32()));
			s.setCommand(CL_REPAIR_ITEM_COMMAND_REQUEST, (session, r) => shop.repair(session, r.readInt32(), r.readLong()));
		}

		/// <summary>The shops of that server (a test may look at the box).</summary>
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
			m_vendors[COMP_KIT_VENDOR] = new List<ItemService.Item> {
				new ItemService.Item { src = 401, category = ItemService.CATEGORY_USE, maxStack = 10, name = "コンプライ輝石", useFlag = ItemService.USE_FLAG_DU_COMP_KIT, buyPrice = 100 },
			};
			m_vendors[SEP_KIT_VENDOR] = new List<ItemService.Item> {
				new ItemService.Item { src = 402, category = ItemService.CATEGORY_USE, maxStack = 10, name = "セパレート輝石", useFlag = ItemService.USE_FLAG_DU_SEP_KIT, buyPrice = 100 },
			};
			deliveryBox.Add(new ItemService.Item { id = m_nextBoxId++, src = 103, category = ItemService.CATEGORY_USE, stack = 3, maxStack = 99, name = "エーテル", comment = "MPを回復する", useTarget = 3, healMp = 30, sellPrice = 10 });
			deliveryBox.Add(new ItemService.Item { id = m_nextBoxId++, src = 601, category = ItemService.CATEGORY_EQUIP, pointBits = 0x80, name = "記念の指輪", comment = "おくりもの", def = 2 });
		}

		/// <summary>Puts an item into the delivery box (an item the inventory has no slot for).</summary>
		public void deliver(ItemService.Item item)
		{
			item.id = m_nextBoxId++;
			deliveryBox.Add(item);
		}

		private static bool isPaid(int vendorId) { return vendorId != ITEM_VENDOR; }

		private WireWriter writeItems(WireWriter w, List<ItemService.Item> items)
		{
			w.writeInt32(items.Count);
			foreach (ItemService.Item i in items) i.write(w);
			return w;
		}

		/// <summary>List: vendor id, the money (paid points at a paid vendor), whether it buys, the goods. Buy src x num; sell item id x num.</summary>
		private void vendor(Session s, int command, int vendorId, int src, long itemId, int num)
		{
			List<ItemService.Item> goods;
			if (!m_vendors.TryGetValue(vendorId, out goods)) { vendorResult(s, -1, "この店はありません"); return; }
			bool paid = isPaid(vendorId);
			if (command == LIST)
			{
				WireWriter w = new WireWriter().writeInt32(vendorId).writeInt32(paid ? m_account.getPaidPoints() : m_account.money).writeBool(!paid);
				s.send(paid ? SV_VENDOR_PAYITEM_DATA_NOTIFY : SV_VENDOR_DATA_NOTIFY, writeItems(w, goods));
				return;
			}
			if (command == SELL && !paid)
			{
				ItemService.Item item = m_inv.find(itemId);
				if (item == null || num <= 0 || num > item.stack * item.num || item.equipPoint != 0) { vendorResult(s, -2, "売れません"); return; }
				take(item, num);
				m_account.money += item.sellPrice * num;
				s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_inv.listBody());
				vendorResult(s, 0, item.name + "を" + num + "個売りました");
				return;
			}
			ItemService.Item g = goods.Find(i => i.src == src);
			int price = g == null ? 0 : g.buyPrice * num;
			string error = null;
			if (command != BUY || g == null || num <= 0) error = "その品は売っていません";
			else if (paid && m_account.getPaidPoints() < price) error = "EKOポイントが足りません";
			else if (!paid && m_account.money < price) error = "ロンドが足りません";
			else if (!receive(g, num * g.stack)) error = "持ち物がいっぱいです";
			if (error != null) { vendorResult(s, -3, error); return; }
			if (paid) m_account.setPaidPoints(m_account.getPaidPoints() - price);
			else m_account.money -= price;
			s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_inv.listBody());
			vendorResult(s, 0, g.name + "を" + num + "個買いました");
		}

		private void vendorResult(Session s, int result, string text)
		{
			s.send(SV_VENDOR_COMMAND_RESULT, new WireWriter().writeInt32(result).writeString(text).writeInt32(m_account.money).writeInt32(m_account.getPaidPoints()));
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

		/// <summary>Take num of the box item's entries into the inventory; the box is sent again, then the result.</summary>
		private void delivery(Session s, int command, long itemId, int num)
		{
			ItemService.Item item = deliveryBox.Find(i => i.id == itemId);
			string error = null;
			if (command != TAKE || item == null || num <= 0 || num > item.num) error = "受け取れません";
			else if (!receive(item, num * item.stack)) error = "持ち物がいっぱいで受け取れません";
			if (error == null)
			{
				if (num == item.num) deliveryBox.Remove(item); else item.num -= num;
				s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_inv.listBody());
			}
			s.send(SV_DELIVERY_ITEMLIST_RESULT, writeItems(new WireWriter(), deliveryBox));
			s.send(SV_DELIVERY_ITEM_COMMAND_RESULT, new WireWriter().writeInt32(error == null ? 0 : -1).writeString(error ?? item.name + "を受け取りました"));
		}

		/// <summary>The cost per durability point; or the repair of the item to its full durability for that cost times the points restored.</summary>
		private void repair(Session s, int command, long itemId)
		{
			if (command == COSTRATE) { s.send(SV_REPAIR_ITEM_COSTRATE_NOTIFY, new WireWriter().writeInt32(repairCostRate)); return; }
			ItemService.Item item = m_inv.find(itemId);
			int cost = item == null ? 0 : repairCostRate * (item.durabilityMax - item.durability);
			string error = null;
			if (command != REPAIR || item == null || item.durability < 0 || item.durability >= item.durabilityMax) error = "修理できません";
			else if (m_account.money < cost) error = "ロンドが足りません";
			if (error == null)
			{
				m_account.money -= cost;
				item.durability = item.durabilityMax;
				s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_inv.listBody());
			}
			s.send(SV_REPAIR_ITEM_COMMAND_RESULT, new WireWriter().writeInt32(error == null ? 0 : -1)
				.writeString(error ?? item.name + "を修理しました (修理費 " + cost + "ロンド)").writeInt32(m_account.money));
		}
	}
}
