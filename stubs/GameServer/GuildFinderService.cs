// The stand-in's guilds and party finder. The account belongs to twelve guilds, more than the guild list window shows
// at once; their list (SV_SNS_GUILD_LIST_NOTIFY) follows a successful login. The finder holds a few offers: open ones,
// a full one and a closed one, listed as the client's CFinderWindow reads them. A join is accepted for an open offer
// while the account is not registered for another; a withdraw only while it is registered. The matching puts a joined
// character at once into the offer's party: the matching status notice, the party list and each member's status are
// sent then, the party also on each status request, an empty list on withdraw.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class GuildFinderService
	{
		public const int SV_GUILD_LIST = 0x0003B000;
		public const int CL_AREA_LIST = 0x00029201, SV_AREA_LIST = 0x00029202, CL_JOIN = 0x00029203, SV_JOIN = 0x00029204;
		public const int CL_WITHDRAW = 0x00029205, SV_WITHDRAW = 0x00029206, SV_MATCHING_STATUS = 0x00029207;
		// Offer states: 1 open, 2 full, 0 closed. Join and withdraw answers: 0 done, below 0 refused.
		public const int CLOSED = 0, OPEN = 1, FULL = 2;
		public const int SV_PARTYLIST = 0x00020D00, SV_PARTY_STATUS = 0x00020E01;
		public const int ERROR = -1, ERROR_REGISTERED = -2;
		// The matching status notice: 1 the request is matched (the character is in the offer's party).
		public const int MATCHED = 1;

		public class Guild
		{
			public string id, name;
			public bool chat, page;
		}

		public class Offer
		{
			public int id, level, mapId, state;
			public string name, message;
			public bool cleared;
			/// <summary>The party that posted the offer, its leader first.</summary>
			public List<Member> party = new List<Member>();
		}

		public class Member
		{
			public int id, level;
			public string name;
		}

		public readonly List<Guild> guilds = new List<Guild>();
		public readonly List<Offer> offers = new List<Offer>();
		/// <summary>The offer the account is registered for, -1 none.</summary>
		public int registeredId = -1;
		private Account m_account;

		public static void register(Server s)
		{
			GuildFinderService g = new GuildFinderService { m_account = s.getAccount() };
			Server.Command status = s.getCommand(GameMainCommands.CL_MY_PLSTATUS_REQUEST);
			s.setCommand(GameMainCommands.CL_MY_PLSTATUS_REQUEST, (session, r) => {
				status(session, r);
				g.sendParty(session);
			});
			Server.Command login = s.getCommand(Protocol.CL_LOGIN_REQUEST);
			s.setCommand(Protocol.CL_LOGIN_REQUEST, (session, r) => {
				login(session, r);
				if (session.loggedIn)
					session.send(SV_GUILD_LIST, g.guildList());
			});
			s.setCommand(CL_AREA_LIST, g.areaList);
			s.setCommand(CL_JOIN, g.join);
			s.setCommand(CL_WITHDRAW, g.withdraw);
		}

		public GuildFinderService()
		{
			guilds.Add(new Guild { id = "c1001", name = "星降る騎士団", chat = true, page = true });
			guilds.Add(new Guild { id = "c1002", name = "のんびり釣り部", chat = false, page = true });
			string[] more = { "夜明けの旅団", "銀の竪琴", "はらぺこ食堂", "竜の巣探検隊", "月影の塔", "草原の風", "鍛冶屋連合", "北の灯台守", "雪国の狩人", "初心者の集い" };
			for (int i = 0; i < more.Length; i++)
				guilds.Add(new Guild { id = "c" + (1003 + i), name = more[i], chat = i % 3 != 2, page = i % 2 == 0 });
			offers.Add(offer(1, "森の巨人討伐", 12, 7005, "巨人を一緒に倒してください@n回復役を歓迎します", OPEN, false, "ガルド", 12, "ミナ", 9));
			offers.Add(offer(2, "古代遺跡の探索", 25, 3002, "遺跡の奥の宝を目指します", OPEN, true, "セリス", 27));
			offers.Add(offer(3, "ドラゴンタワー攻略", 40, 7005, "上級者向けです", FULL, false, "ヴォルフ", 45, "リン", 41, "トマ", 40));
			offers.Add(offer(4, "港町の護衛", 8, 2001, "締め切りました", CLOSED, false, "ハンス", 8));
			offers.Add(offer(5, "はじまりの町の案内", 1, 2001, "初めての方を歓迎します@nのんびり行きます", OPEN, false, "カイ", 3));
		}

		// party: each member's name, then level; their ids follow the offer's (offer 1's leader is 90101)
		private static Offer offer(int id, string name, int level, int mapId, string message, int state, bool cleared, params object[] party)
		{
			Offer o = new Offer { id = id, name = name, level = level, mapId = mapId, message = message, state = state, cleared = cleared };
			for (int i = 0; i + 1 < party.Length; i += 2)
				o.party.Add(new Member { id = 90000 + id * 100 + i / 2 + 1, name = (string)party[i], level = (int)party[i + 1] });
			return o;
		}

		/// <summary>While the account is registered: the party list (count, then id, name, leader) with the selected character
		/// last, then each member's status (id, level, HP, max, MP, max, charge), at full HP and MP.</summary>
		private void sendParty(Session s)
		{
			Offer o = offers.Find(x => x.id == registeredId);
			Character c = m_account.find(m_account.lastPlayedCharacterId);
			if (o == null || c == null)
				return;
			List<Member> party = new List<Member>(o.party);
			party.Add(new Member { id = c.id, name = c.name, level = c.level });
			WireWriter w = new WireWriter().writeInt32(party.Count);
			foreach (Member m in party)
				w.writeInt32(m.id).writeString(m.name).writeBool(m == party[0]);
			s.send(SV_PARTYLIST, w);
			foreach (Member m in party)
			{
				int hp = GameMainCommands.hpMax(m.level), mp = GameMainCommands.mpMax(m.level);
				s.send(SV_PARTY_STATUS, new WireWriter().writeInt32(m.id).writeInt32(m.level).writeInt32(hp).writeInt32(hp).writeInt32(mp).writeInt32(mp).writeInt32(0));
			}
		}

		/// <summary>Count, then each guild: id, name, guild chat allowed, guild page shown.</summary>
		private WireWriter guildList()
		{
			WireWriter w = new WireWriter().writeInt32(guilds.Count);
			foreach (Guild g in guilds)
				w.writeString(g.id).writeString(g.name).writeBool(g.chat).writeBool(g.page);
			return w;
		}

		/// <summary>Mode (0); the answer: list date (s), count (int16), then each offer: id, name, level, map, message, state, cleared.</summary>
		private void areaList(Session s, WireReader r)
		{
			r.readInt32();
			WireWriter w = new WireWriter().writeInt32((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()).writeInt16(offers.Count);
			foreach (Offer o in offers)
			{
				w.writeInt32(o.id).writeString16(o.name).writeInt16(o.level).writeInt32(o.mapId).writeString16(o.message);
				w.writeInt8(o.state).writeBool(o.cleared);
			}
			s.send(SV_AREA_LIST, w);
		}

		/// <summary>Mode, offer id: 0 registered, ERROR (no such open offer), ERROR_REGISTERED (withdraw first).</summary>
		private void join(Session s, WireReader r)
		{
			r.readInt32();
			int id = r.readInt32();
			int res = registeredId != -1 ? ERROR_REGISTERED : offers.Exists(o => o.id == id && o.state == OPEN) ? 0 : ERROR;
			if (res == 0)
				registeredId = id;
			s.send(SV_JOIN, new WireWriter().writeInt32(res));
			if (res == 0)
			{
				s.send(SV_MATCHING_STATUS, new WireWriter().writeInt32(MATCHED));
				sendParty(s);
			}
		}

		private void withdraw(Session s, WireReader r)
		{
			int status = registeredId == -1 ? ERROR : 0;
			registeredId = -1;
			s.send(SV_WITHDRAW, new WireWriter().writeInt32(status));
			if (status == 0)
				s.send(SV_PARTYLIST, new WireWriter().writeInt32(0));
		}
	}
}
