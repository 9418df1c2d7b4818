// The stand-in's inventory (one per account) and its item commands: equip/unequip, use, drop, boost use-at-once,
// dress-up combine/separate and exchange. Each command changes the inventory, answers with its result code and text,
// and sends the sync notifies (SV_SYNC_ITEMDATA_OPERATION_NOTIFY per changed item, or the whole list).
using System.Collections.Generic;

namespace GameServer
{
	public class ItemService
	{
		public const int CL_ITEMLIST_REQUEST = 0x00020E21, CL_ITEM_COMMAND_NOTIFY = 0x00020E30, CL_ITEM_DRESS_UP_COMMAND_NOTIFY = 0x00020E31;
		public const int CL_ITEM_EXCHANGE_NOTIFY = 0x00020E33, CL_ITEM_USED_AT_ONCE_REQUEST = 0x00050003;
		public const int SV_ITEM_COMMAND_RESULT = 0x00020F30, SV_ITEM_DRESS_UP_COMMAND_RESULT = 0x00020E32, SV_ITEM_EXCHANGE_RESULT = 0x00020E34;
		public const int SV_ITEM_USED_AT_ONCE_RESULT = 0x00050004, SV_SYNC_ITEMDATA_LIST_NOTIFY = 0x000D0001, SV_SYNC_ITEMDATA_OPERATION_NOTIFY = 0x000D0002;
		public const int CATEGORY_NORMAL = 0, CATEGORY_EQUIP = 1, CATEGORY_USE = 2;
		public const int DU_COMP = 1, DU_TARGET = 2, USE_FLAG_DU_COMP_KIT = 1, USE_FLAG_DU_SEP_KIT = 2, ITEM_FLAG_EXCHANGE = 0x400;
		public const int OP_PUT = 0, OP_DELETE = 1;

		public class Item
		{
			public long id;
			public int src, category, stack = 1, num = 1, maxStack = 1, equipPoint, pointBits, level, sexBits = 3, classBits = 0x3FFF;
			public int dmg, def, delay, durability = -1, durabilityMax, dressUpFlag, useFlag, useTarget, useSubTarget, healHp, healMp;
			public int buyPrice, sellPrice, itemFlag, exchangeTo;
			public string name = "", comment = "", dressUpName = "";

			public Item copy() { return (Item)MemberwiseClone(); }

			public void write(WireWriter w)
			{
				w.writeLong(id).writeInt32(src).writeInt32(category).writeInt32(stack).writeInt32(num).writeInt32(maxStack);
				w.writeInt32(equipPoint).writeInt32(pointBits).writeString(name).writeString(comment).writeString(dressUpName).writeString("");
				w.writeInt32(classBits).writeInt32(sexBits).writeInt32(level).writeInt32(classBits).writeInt32(sexBits).writeInt32(level);
				w.writeInt32(dmg).writeInt32(def).writeInt32(delay).writeInt32(0).writeInt32(0).writeInt32(durability).writeInt32(durabilityMax);
				w.writeInt32(dressUpFlag).writeInt32(useFlag).writeInt32(useTarget).writeInt32(useSubTarget).writeInt32(healHp).writeInt32(healMp);
				w.writeInt32(buyPrice).writeInt32(sellPrice).writeInt32(itemFlag).writeInt32(0);
			}
		}

		public readonly List<Item> items = new List<Item>();
		public int slotMax = 20, compKits, sepKits;
		public bool fuseFree;
		private long m_nextId = 5001;

		/// <summary>A few items of several categories: potions (stacked), a boost item, a level-limited elixir, weapons and armour, dress-up pieces and kits, an exchange ticket.</summary>
		public ItemService()
		{
			add(new Item { src = 101, category = CATEGORY_USE, stack = 5, maxStack = 99, name = "ポーション", comment = "HPを回復する", useTarget = 3, healHp = 50, sellPrice = 5 });
			add(new Item { src = 3, category = CATEGORY_USE, stack = 2, maxStack = 10, name = "ブーストの実", comment = "まとめて使える", useTarget = 3, sellPrice = 1 });
			add(new Item { src = 201, category = CATEGORY_EQUIP, pointBits = 1, name = "ショートソード", comment = "軽い剣", dmg = 12, delay = 30, durability = 40, durabilityMax = 50, sellPrice = 40 });
			add(new Item { src = 202, category = CATEGORY_EQUIP, pointBits = 1, level = 50, name = "グレートソード", comment = "重い剣", dmg = 60, delay = 60, durability = 80, durabilityMax = 80, sellPrice = 300 });
			add(new Item { src = 301, category = CATEGORY_EQUIP, pointBits = 8, equipPoint = 4, name = "レザーアーマー", comment = "革の鎧", def = 8, durability = 30, durabilityMax = 30, dressUpFlag = DU_COMP });
			add(new Item { src = 302, category = CATEGORY_EQUIP, pointBits = 8, name = "ドレスローブ", comment = "見た目の服", def = 1, dressUpFlag = DU_COMP });
			add(new Item { src = 102, category = CATEGORY_USE, level = 50, name = "エリクサー", comment = "レベル50から使える", useTarget = 3, healHp = 999 });
			add(new Item { src = 401, category = CATEGORY_USE, stack = 3, maxStack = 10, name = "コンプライ輝石", useFlag = USE_FLAG_DU_COMP_KIT });
			add(new Item { src = 402, category = CATEGORY_USE, stack = 1, maxStack = 10, name = "セパレート輝石", useFlag = USE_FLAG_DU_SEP_KIT });
			add(new Item { src = 501, category = CATEGORY_NORMAL, name = "交換チケット", comment = "交換できる", itemFlag = ITEM_FLAG_EXCHANGE, exchangeTo = 502 });
			countKits();
		}

		public Item add(Item item)
		{
			item.id = m_nextId++;
			items.Add(item);
			return item;
		}

		public Item find(long id) { return items.Find(i => i.id == id); }

		private void countKits()
		{
			compKits = sepKits = 0;
			foreach (Item i in items)
			{
				if ((i.useFlag & USE_FLAG_DU_COMP_KIT) != 0) compKits += i.stack * i.num;
				if ((i.useFlag & USE_FLAG_DU_SEP_KIT) != 0) sepKits += i.stack * i.num;
			}
		}

		public WireWriter listBody()
		{
			countKits();
			WireWriter w = new WireWriter().writeInt32(slotMax).writeInt32(compKits).writeInt32(sepKits).writeInt32(items.Count);
			foreach (Item i in items) i.write(w);
			return w;
		}

		public static void register(Server s)
		{
			ItemService inv = s.getAccount().items;
			s.setCommand(CL_ITEMLIST_REQUEST, (session, r) => session.send(SV_SYNC_ITEMDATA_LIST_NOTIFY, inv.listBody()));
			s.setCommand(CL_ITEM_COMMAND_NOTIFY, (session, r) => inv.command(session, r.readInt32(), r.readLong(), r.readInt32(), r.readInt32()));
			s.setCommand(CL_ITEM_USED_AT_ONCE_REQUEST, (session, r) => {
				r.readInt32();
				r.readInt32();
				int n = r.readInt32(), used = 0;
				for (int k = 0; k < n; k++) used += inv.use(session, r.readLong()) ? 1 : 0;
				result(session, SV_ITEM_USED_AT_ONCE_RESULT, used == n ? 0 : -1, used + "個使いました");
			});
			s.setCommand(CL_ITEM_DRESS_UP_COMMAND_NOTIFY, (session, r) => inv.dressUp(session, r.readInt32(), r.readLong(), r.readLong()));
			s.setCommand(CL_ITEM_EXCHANGE_NOTIFY, (session, r) => inv.exchange(session, r.readLong()));
		}

		private static void result(Session s, int code, int result, string text)
		{
			s.send(code, new WireWriter().writeInt32(result).writeString(text));
		}

		private void put(Session s, Item i)
		{
			WireWriter w = new WireWriter().writeInt32(OP_PUT);
			i.write(w);
			s.send(SV_SYNC_ITEMDATA_OPERATION_NOTIFY, w);
		}

		private void delete(Session s, Item i)
		{
			items.Remove(i);
			s.send(SV_SYNC_ITEMDATA_OPERATION_NOTIFY, new WireWriter().writeInt32(OP_DELETE).writeLong(i.id));
		}

		/// <summary>0 equip to slot p1 (0 = unequip), 3 use, 7 drop p1 units.</summary>
		private void command(Session s, int cmd, long id, int p1, int p2)
		{
			Item item = find(id);
			if (item == null) { result(s, SV_ITEM_COMMAND_RESULT, -1, "アイテムがありません"); return; }
			switch (cmd)
			{
			case 0:
				if (item.category != CATEGORY_EQUIP || (p1 != 0 && (item.pointBits & (1 << (p1 - 1))) == 0))
				{
					result(s, SV_ITEM_COMMAND_RESULT, -2, "そこには装備できません");
					return;
				}
				if (p1 != 0)
					foreach (Item other in items)
						if (other != item && other.equipPoint == p1) { other.equipPoint = 0; put(s, other); }
				item.equipPoint = p1;
				put(s, item);
				result(s, SV_ITEM_COMMAND_RESULT, 0, item.name + (p1 == 0 ? "を外しました" : "を装備しました"));
				return;
			case 3:
				bool ok = use(s, id);
				result(s, SV_ITEM_COMMAND_RESULT, ok ? 0 : -3, ok ? item.name + "を使いました" : "使えません");
				return;
			case 7:
				int total = item.stack * item.num;
				if (p1 <= 0 || p1 > total || item.equipPoint != 0) { result(s, SV_ITEM_COMMAND_RESULT, -4, "捨てられません"); return; }
				if (p1 == total) delete(s, item);
				else { item.stack = total - p1; item.num = 1; put(s, item); }
				result(s, SV_ITEM_COMMAND_RESULT, 0, item.name + "を" + p1 + "個捨てました");
				return;
			}
			result(s, SV_ITEM_COMMAND_RESULT, -9, "不明なコマンド");
		}

		private bool use(Session s, long id)
		{
			Item item = find(id);
			if (item == null || item.category != CATEGORY_USE) return false;
			if (item.stack > 1) { item.stack--; put(s, item); }
			else delete(s, item);
			return true;
		}

		/// <summary>1 combine: base takes part's look, part and one combine kit are used up. 2 separate: the part comes back, one separate kit is used, a free slot is needed.</summary>
		private void dressUp(Session s, int cmd, long baseId, long partId)
		{
			Item b = find(baseId), part = find(partId);
			string error = null;
			if (b == null || b.category != CATEGORY_EQUIP) error = "アイテムがありません";
			else if (cmd == 1 && (part == null || part == b || (b.dressUpFlag & DU_COMP) == 0 || (part.dressUpFlag & DU_COMP) == 0)) error = "コンプライできません";
			else if (cmd == 1 && !fuseFree && !useKit(s, USE_FLAG_DU_COMP_KIT)) error = "コンプライ輝石がありません";
			else if (cmd == 2 && (b.dressUpFlag & DU_TARGET) == 0) error = "セパレートできません";
			else if (cmd == 2 && items.Count >= slotMax) error = "持ち物がいっぱいでセパレートできません";
			else if (cmd == 2 && !fuseFree && !useKit(s, USE_FLAG_DU_SEP_KIT)) error = "セパレート輝石がありません";
			if (error != null) { result(s, SV_ITEM_DRESS_UP_COMMAND_RESULT, -1, error); return; }
			if (cmd == 1)
			{
				b.dressUpName = part.name;
				b.dressUpFlag = DU_TARGET;
				items.Remove(part);
			}
			else
			{
				add(new Item { src = 0, category = CATEGORY_EQUIP, pointBits = b.pointBits, name = b.dressUpName, dressUpFlag = DU_COMP });
				b.dressUpName = "";
				b.dressUpFlag = DU_COMP;
			}
			s.send(SV_SYNC_ITEMDATA_LIST_NOTIFY, listBody());
			result(s, SV_ITEM_DRESS_UP_COMMAND_RESULT, 0, cmd == 1 ? "コンプライしました" : "セパレートしました");
		}

		private bool useKit(Session s, int flag)
		{
			Item kit = items.Find(i => (i.useFlag & flag) != 0);
			if (kit == null) return false;
			if (kit.stack > 1) kit.stack--; else items.Remove(kit);
			return true;
		}

		/// <summary>An exchangeable item turns into its exchange target (same id).</summary>
		private void exchange(Session s, long id)
		{
			Item item = find(id);
			if (item == null || (item.itemFlag & ITEM_FLAG_EXCHANGE) == 0) { result(s, SV_ITEM_EXCHANGE_RESULT, -1, "交換できません"); return; }
			item.src = item.exchangeTo;
			item.name = "交換品" + item.exchangeTo;
			item.itemFlag &= ~ITEM_FLAG_EXCHANGE;
			put(s, item);
			result(s, SV_ITEM_EXCHANGE_RESULT, 0, item.name + "に交換しました");
		}
	}
}
