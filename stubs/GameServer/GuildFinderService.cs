// The stand-in's guilds and party finder. The account belongs to two guilds; their list (SV_SNS_GUILD_LIST_NOTIFY)
// follows a successful login. The finder holds a few offers: open ones, a full one and a closed one, listed as the
// client's CFinderWindow reads them. A join is accepted for an open offer while the account is not registered for
// another; a withdraw only while it is registered.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class GuildFinderService
	{
		public const int SV_GUILD_LIST = 0x0003B000;
		public const int CL_AREA_LIST = 0x00029201, SV_AREA_LIST = 0x00029202, CL_JOIN = 0x00029203, SV_JOIN = 0x00029204;
		public const int CL_WITHDRAW = 0x00029205, SV_WITHDRAW = 0x00029206;
		// Offer states: 1 open, 2 full, 0 closed. Join and withdraw answers: 0 done, below 0 refused.
		public const int CLOSED = 0, OPEN = 1, FULL = 2;
		public const int ERROR = -1, ERROR_REGISTERED = -2;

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
		}

		public readonly List<Guild> guilds = new List<Guild>();
		public readonly List<Offer> offers = new List<Offer>();
		/// <summary>The offer the account is registered for, -1 none.</summary>
		public int registeredId = -1;

		public static void register(Server s)
		{
			GuildFinderService g = new GuildFinderService();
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
			offers.Add(offer(1, "森の巨人討伐", 12, 7005, "巨人を一緒に倒してください@n回復役を歓迎します", OPEN, false));
			offers.Add(offer(2, "古代遺跡の探索", 25, 3002, "遺跡の奥の宝を目指します", OPEN, true));
			offers.Add(offer(3, "ドラゴンタワー攻略", 40, 7005, "上級者向けです", FULL, false));
			offers.Add(offer(4, "港町の護衛", 8, 2001, "締め切りました", CLOSED, false));
			offers.Add(offer(5, "はじまりの町の案内", 1, 2001, "初めての方を歓迎します@nのんびり行きます", OPEN, false));
		}

		private static Offer offer(int id, string name, int level, int mapId, string message, int state, bool cleared)
		{
			return new Offer { id = id, name = name, level = level, mapId = mapId, message = message, state = state, cleared = cleared };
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
		}

		private void withdraw(Session s, WireReader r)
		{
			int status = registeredId == -1 ? ERROR : 0;
			registeredId = -1;
			s.send(SV_WITHDRAW, new WireWriter().writeInt32(status));
		}
	}
}
