// The stand-in's item gachas: two dress-up gachas and two ticket lotteries, each with a prize table and the
// account's own state (first free play, free tickets or summon stones, silver stars, collected prizes). A play is
// computed from that state: a paid play is charged from the account's paid points and refused (ERROR_POINT) when
// they are short; free plays, tickets and stones are used up; each prize is a weighted random draw. A prize drawn or
// received goes into the account's items (the delivery box when no slot is free) and the inventory is sent.
using System;
using System.Collections.Generic;
using System.Net;

namespace GameServer
{
	public class GachaService
	{
		public const int CL_INFO = 0x00110001, SV_INFO = 0x00110002, CL_LIST = 0x00110004, SV_LIST = 0x00110005;
		public const int CL_PLAY = 0x00110011, SV_PLAY_ANSWER = 0x00110012, SV_PLAY_RESPONSE = 0x00110013, CL_PLAY_ACK = 0x00110014;
		public const int CL_BONUS = 0x00110021, SV_BONUS_ANSWER = 0x00110022, SV_BONUS_RESPONSE = 0x00110023, CL_BONUS_ACK = 0x00110024;
		// Gacha types, play modes, prize types and result codes as the client's ItemGachaManager / ItemGachaDataSet.
		public const int DRESSUP = 1, LOTTERY = 3;
		public const int ONE = 1, BULK = 2, FREE = 3, FIRST_FREE = 4, STONE = 6;
		public const int NORMAL = 1, COMPLETE = 2, STAR_REL = 5;
		public const int OK = 0, ERROR = 1, ERROR_POINT = 6, ERROR_TICKET = 7, ERROR_PLAYED = 8, ERROR_STAR = 11;
		public const int STARS_FOR_BONUS = 10, FIRST_FREE_STATUS = 0, NO_FREE_STATUS = 2;

		public class Prize
		{
			public string id, name, description;
			public int payItemId, type, weight, rare, itemSrcId, equipPoint;
		}

		public class Gacha
		{
			public int type, price, bulkAmount, bulkDiscount;
			public string id, name, gift, description;
			public DateTime publicTo;
			public Prize[] prizes;
			public string[] appExt = new string[0];
			// The account's state for this gacha: tickets are free tickets (dress-up) or summon stones (lottery).
			public int freeStatus = NO_FREE_STATUS, tickets, silverStars;
			public readonly List<string> collected = new List<string>();
		}

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly Dictionary<Server, GachaService> s_services = new Dictionary<Server, GachaService>();
		private readonly Server m_server;
		private readonly Account m_account;
		private readonly Random m_random = new Random();
		private readonly List<Gacha> m_gachas = new List<Gacha>();

		public static void register(Server s)
		{
			GachaService g = new GachaService(s);
			lock (s_services)
				s_services[s] = g;
			s.setCommand(CL_INFO, g.info);
			s.setCommand(CL_LIST, g.list);
			s.setCommand(CL_PLAY, g.play);
			s.setCommand(CL_BONUS, g.bonus);
			s.setCommand(CL_PLAY_ACK, g.ack);
			s.setCommand(CL_BONUS_ACK, g.ack);
		}

		/// <summary>The gachas of that server (a test may set their state as it sets the account's points).</summary>
		public static GachaService of(Server s)
		{
			lock (s_services)
				return s_services[s];
		}

		public GachaService(Server server)
		{
			m_server = server;
			m_account = server.getAccount();
			DateTime now = DateTime.UtcNow;
			Gacha spring = new Gacha {
				type = DRESSUP, id = "101", name = "春のおしゃれガチャ", gift = "1回ごとに銀のスター1個", description = "春の装いがそろうガチャ",
				price = 300, bulkAmount = 11, bulkDiscount = 300, publicTo = now.AddDays(20), freeStatus = FIRST_FREE_STATUS, tickets = 1,
				appExt = new[] { "s:0 face:1 hair:2 i:5001 i:5002", "s:1 hair:3 i:5003" },
				prizes = new[] {
					prize("g101_1", "さくらのドレス", 5001, NORMAL, 30, 1, 9001, 4), prize("g101_2", "若葉のぼうし", 5002, NORMAL, 30, 1, 9002, 3),
					prize("g101_3", "春風のくつ", 5003, NORMAL, 25, 2, 9003, 5), prize("g101_4", "花のかみかざり", 5004, NORMAL, 15, 3, 9004, 3),
					prize("g101_c", "春のティアラ", 5005, COMPLETE, 0, 4, 9005, 3),
					prize("g101_s1", "桜吹雪のマント", 5006, STAR_REL, 0, 4, 9006, 6), prize("g101_s2", "花びらの羽", 5007, STAR_REL, 0, 4, 9007, 6),
				},
			};
			Gacha summer = new Gacha {
				type = DRESSUP, id = "102", name = "夏のおしゃれガチャ", gift = "", description = "夏の装いのガチャ",
				price = 500, publicTo = now.AddDays(2),
				prizes = new[] { prize("g102_1", "海辺のシャツ", 5101, NORMAL, 50, 1, 9101, 4), prize("g102_2", "麦わらぼうし", 5102, NORMAL, 50, 2, 9102, 3) },
			};
			Gacha stone = new Gacha {
				type = LOTTERY, id = "free_ticket_0", name = "宝具召喚", description = "召喚石で宝具を呼ぶ", publicTo = now.AddYears(2), tickets = 3,
				prizes = new[] { prize("l0_1", "銅の剣", 6001, NORMAL, 60, 1, 9201, 1), prize("l0_2", "銀の盾", 6002, NORMAL, 40, 2, 9202, 2) },
			};
			Gacha rare = new Gacha {
				type = LOTTERY, id = "free_ticket_1", name = "レア宝具召喚", description = "レア召喚石で宝具を呼ぶ", publicTo = now.AddYears(2), tickets = 1,
				prizes = new[] { prize("l1_1", "金の剣", 6101, NORMAL, 70, 3, 9301, 1), prize("l1_2", "竜の盾", 6102, NORMAL, 30, 4, 9302, 2) },
			};
			m_gachas.AddRange(new[] { spring, summer, stone, rare });
		}

		// equipPoint: the client's equip slot (1 right hand, 2 left hand, 3 head, 4 body, 5 leg, 6 back); pieces of one slot swap in the try-on
		private static Prize prize(string id, string name, int payItemId, int type, int weight, int rare, int itemSrcId, int equipPoint)
		{
			return new Prize {
				id = id, name = name, description = name + "（レア度" + rare + "）", payItemId = payItemId, type = type, weight = weight,
				rare = rare, itemSrcId = itemSrcId, equipPoint = equipPoint,
			};
		}

		/// <summary>The gacha of that type with that id; an empty id is the type's first gacha.</summary>
		public Gacha find(int type, string id)
		{
			return m_gachas.Find(g => g.type == type && (id.Length == 0 || g.id == id));
		}

		private static WireWriter writeDate(WireWriter w, DateTime d) { return w.writeLong((long)(d - EPOCH).TotalMilliseconds); }

		private void writeImages(WireWriter w, Gacha g)
		{
			foreach (string size in new[] { "l", "m", "s", "a", "app" })
				w.writeString(size == "app" ? "" : "gacha/" + g.id + "_" + size + ".png");
			w.writeString("http://" + IPAddress.Loopback + ":" + m_server.getPort() + "/gacha/" + g.id + "/rule");
		}

		private void writeUser(WireWriter w, Gacha g)
		{
			w.writeString(g.id).writeInt32(g.freeStatus);
			writeDate(w, DateTime.UtcNow.AddDays(7));
			w.writeInt32(g.silverStars >= STARS_FOR_BONUS ? 1 : 0).writeInt32(g.silverStars).writeInt32(0);
			w.writeInt32(g.collected.Count);
			foreach (string id in g.collected)
				w.writeString(id);
			bool ticket = g.type != LOTTERY && g.tickets > 0;
			w.writeInt32(ticket ? 1 : 0);
			if (ticket)
				w.writeInt32(6).writeInt32(g.tickets).writeString(DateTime.UtcNow.AddDays(30).ToString("yyyy/MM/dd"));
			w.writeInt32(g.tickets);
		}

		/// <summary>Info: type, gacha id. Answer: type, result, then the gacha, its prizes and the account's state.</summary>
		private void info(Session s, WireReader r)
		{
			int type = r.readInt32();
			Gacha g = find(type, r.readString());
			WireWriter w = new WireWriter().writeInt32(type).writeInt32(g == null ? ERROR : OK);
			if (g != null)
			{
				w.writeString(g.id).writeString(g.name).writeString(g.gift).writeString(g.description).writeString("");
				writeDate(w, DateTime.UtcNow.AddDays(-1));
				writeDate(w, g.publicTo);
				writeImages(w, g);
				w.writeInt32(g.price).writeInt32(g.bulkAmount > 0 ? 1 : 0);
				if (g.bulkAmount > 0)
					w.writeInt32(g.bulkAmount).writeInt32(g.bulkDiscount);
				w.writeInt32(g.prizes.Length);
				for (int i = 0; i < g.prizes.Length; i++)
				{
					Prize p = g.prizes[i];
					w.writeString(p.id).writeInt32(p.payItemId).writeInt32(p.type).writeInt32(1).writeInt32(i).writeString(p.name);
					w.writeString(p.description).writeBool(true).writeInt32(p.rare).writeInt32(p.itemSrcId).writeInt32(p.equipPoint);
				}
				w.writeInt32(g.appExt.Length);
				for (int i = 0; i < g.appExt.Length; i++)
					w.writeString(g.appExt[i]).writeString("gacha/" + g.id + "_model" + i + ".png").writeString("");
				writeUser(w, g);
				w.writeInt32(m_account.getPaidPoints());
			}
			s.send(SV_INFO, w);
		}

		/// <summary>List: type. Answer: type, result, every running gacha (the client leaves out the one it shows).</summary>
		private void list(Session s, WireReader r)
		{
			WireWriter w = new WireWriter().writeInt32(r.readInt32()).writeInt32(OK).writeInt32(m_gachas.Count);
			foreach (Gacha g in m_gachas)
			{
				w.writeInt32(g.type).writeString(g.id).writeString(g.name).writeInt32(g.price).writeString(g.description).writeString("");
				writeDate(w, DateTime.UtcNow.AddDays(-1));
				writeDate(w, g.publicTo);
				writeImages(w, g);
			}
			s.send(SV_LIST, w);
		}

		/// <summary>The result code of a play of mode, using up what it costs; count is set to the number of draws.</summary>
		private int pay(Gacha g, int mode, ref int count)
		{
			int cost = 0;
			if (g.type == LOTTERY != (mode == STONE))
				return ERROR;
			switch (mode)
			{
			case ONE:
				cost = g.price;
				count = 1;
				break;
			case BULK:
				if (g.bulkAmount <= 0)
					return ERROR;
				cost = g.price * g.bulkAmount - g.bulkDiscount;
				count = g.bulkAmount;
				break;
			case FREE:
				if (g.tickets <= 0)
					return ERROR_TICKET;
				g.tickets--;
				count = 1;
				return OK;
			case FIRST_FREE:
				if (g.freeStatus != FIRST_FREE_STATUS)
					return ERROR_PLAYED;
				g.freeStatus = NO_FREE_STATUS;
				count = 1;
				return OK;
			case STONE:
				count = Math.Min(g.tickets, 10);
				if (count <= 0)
					return ERROR_TICKET;
				g.tickets -= count;
				return OK;
			default:
				return ERROR;
			}
			if (m_account.getPaidPoints() < cost)
				return ERROR_POINT;
			m_account.setPaidPoints(m_account.getPaidPoints() - cost);
			return OK;
		}

		private Prize draw(Gacha g)
		{
			int total = 0;
			foreach (Prize p in g.prizes)
				total += p.type == NORMAL ? p.weight : 0;
			int n = m_random.Next(total);
			foreach (Prize p in g.prizes)
				if (p.type == NORMAL && (n -= p.weight) < 0)
					return p;
			return null;
		}

		private void writeItem(WireWriter w, Gacha g, Prize p)
		{
			bool isNew = !g.collected.Contains(p.id);
			if (isNew)
				g.collected.Add(p.id);
			// The prize as an item: equipment for its place, a dress-up piece from a dress-up gacha.
			ItemService.Item item = new ItemService.Item { src = p.itemSrcId, category = ItemService.CATEGORY_EQUIP, pointBits = 1 << (p.equipPoint - 1),
				name = p.name, comment = p.description, dressUpFlag = g.type == DRESSUP ? ItemService.DU_COMP : 0 };
			if (m_account.items.items.Count < m_account.items.slotMax)
				m_account.items.add(item);
			else
				ShopService.of(m_server).deliver(item);
			w.writeString(p.id).writeInt32(p.payItemId).writeInt32(1).writeBool(isNew);
		}

		/// <summary>Play: type, gacha id, mode, count. Answer: type, result; then the drawn prizes and the new state.</summary>
		private void play(Session s, WireReader r)
		{
			int type = r.readInt32();
			Gacha g = find(type, r.readString());
			int mode = r.readInt32(), count = r.readInt32();
			int result = g == null ? ERROR : pay(g, mode, ref count);
			s.send(SV_PLAY_ANSWER, new WireWriter().writeInt32(type).writeInt32(result));
			if (result != OK)
				return;
			int prevStars = g.silverStars;
			List<Prize> won = new List<Prize>();
			for (int i = 0; i < count; i++)
				won.Add(draw(g));
			if (g.type != LOTTERY)
				g.silverStars += count;
			Prize complete = Array.Find(g.prizes, p => p.type == COMPLETE);
			bool isComplete = complete != null && !g.collected.Contains(complete.id)
				&& Array.TrueForAll(g.prizes, p => p.type != NORMAL || g.collected.Contains(p.id) || won.Contains(p));
			if (isComplete)
				won.Add(complete);
			int rare = 0;
			foreach (Prize p in won)
				rare = Math.Max(rare, p.rare);
			WireWriter w = new WireWriter().writeInt32(type).writeInt32(OK).writeString(g.id).writeString(g.name);
			w.writeString(count + "回引きました").writeString(g.gift).writeBool(isComplete);
			w.writeBool(won.Exists(p => !g.collected.Contains(p.id))).writeInt32(rare).writeInt32(won.Count);
			foreach (Prize p in won)
				writeItem(w, g, p);
			writeUser(w, g);
			w.writeInt32(m_account.getPaidPoints()).writeInt32(prevStars).writeInt32(0);
			s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_account.items.listBody());
			s.send(SV_PLAY_RESPONSE, w);
		}

		/// <summary>Bonus: type, gacha id, prize id (a star prize). Ten silver stars buy it, else ERROR_STAR.</summary>
		private void bonus(Session s, WireReader r)
		{
			int type = r.readInt32();
			Gacha g = find(type, r.readString());
			string id = r.readString();
			Prize p = g == null ? null : Array.Find(g.prizes, x => x.id == id && x.type == STAR_REL);
			int result = p == null ? ERROR : g.silverStars < STARS_FOR_BONUS ? ERROR_STAR : OK;
			s.send(SV_BONUS_ANSWER, new WireWriter().writeInt32(type).writeInt32(result));
			if (result != OK)
				return;
			g.silverStars -= STARS_FOR_BONUS;
			WireWriter w = new WireWriter().writeInt32(type).writeInt32(OK).writeString(g.id).writeString(g.name).writeString(p.name + "を受け取りました");
			writeItem(w, g, p);
			writeUser(w, g);
			w.writeInt32(m_account.getPaidPoints());
			s.send(ItemService.SV_SYNC_ITEMDATA_LIST_NOTIFY, m_account.items.listBody());
			s.send(SV_BONUS_RESPONSE, w);
		}

		/// <summary>The client's receipt of a play or bonus result: type, gacha id (nothing to answer).</summary>
		private void ack(Session s, WireReader r)
		{
			if (find(r.readInt32(), r.readString()) == null)
				Server.log?.WriteLine("[server] gacha receipt for an unknown gacha");
		}
	}
}
