// The stand-in's game-main commands: the own character's status and skills (for the last selected character,
// from its class and level), and the action commands, which it keeps in the account's log; a skill use of a known
// skill whose line is not waiting is answered with the used-skill notice and the lines' waits (skill status notice).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static class GameMainCommands
	{
		public const int CL_ACTION_COMMAND_NOTIFY = 0x00020300;
		public const int CL_ACTION_COMMAND_EX_NOTIFY = 0x00020301;
		public const int CL_MY_PLSTATUS_REQUEST = 0x00020E09;
		public const int SV_MY_PLSTATUS_NOTIFY = 0x00020E08;
		public const int SV_SKILLLIST_NOTIFY = 0x00020E80;
		public const int SV_USEDSKILLINFO_NOTIFY = 0x00020E86;
		public const int SV_SKILLSTATUS_NOTIFY = 0x00020E81;
		public const int COMMAND_USE_SKILL = 0x10006;

		/// <summary>One action command as the client sent it (ex: the extended one, with its action type and params).</summary>
		public class Action
		{
			public bool ex;
			public int jumpCounter, command, sub, actionType, param1, param2, param3, targetGroup, targetId, cameraX, cameraY;
			public long param4;
			public string memo;
		}

		private class Skill
		{
			public string name;
			public int icon, target, subTarget, range, cast, mana, down, effect;
			public bool charge;
		}

		// Each class has these four; skill n (1..) is id 100 * (class + 1) + n and is known from level 2n - 3.
		private static readonly Skill[] s_skills = {
			new Skill { name = "スラッシュ", icon = 1, target = 1, subTarget = 1, range = 5, mana = 5, down = 3000, effect = 0 },
			new Skill { name = "ファイア", icon = 2, target = 1, subTarget = 1, range = 20, cast = 1000, mana = 10, down = 5000, effect = 2 },
			new Skill { name = "ヒール", icon = 3, target = 3, range = -1, mana = 8, down = 4000, effect = 1 },
			new Skill { name = "バースト", icon = 4, target = 1, subTarget = 1, range = 5, down = 10000, effect = 4, charge = true },
		};

		public static void register(Server s)
		{
			Account a = s.getAccount();
			// each line's wait: its skill and when it ends (ms)
			Dictionary<int, (Skill skill, long end)> waits = new Dictionary<int, (Skill, long)>();
			s.setCommand(CL_MY_PLSTATUS_REQUEST, (session, r) => status(session, a));
			s.setCommand(CL_ACTION_COMMAND_NOTIFY, (session, r) => {
				Action act = new Action();
				readHead(r, act);
				act.param1 = r.readInt32();
				act.param2 = r.readInt32();
				act.memo = r.readString();
				a.actionCommands.Add(act);
				Character c = a.find(a.lastPlayedCharacterId);
				if (act.command == COMMAND_USE_SKILL && c != null && knows(c, act.param1))
					useSkill(session, waits, act.param1, act.param1 - 100 * (c.classId + 1));
			});
			s.setCommand(CL_ACTION_COMMAND_EX_NOTIFY, (session, r) => {
				Action act = new Action { ex = true };
				readHead(r, act);
				act.sub = r.readInt32();
				act.actionType = r.readInt32();
				act.param2 = r.readInt32();
				act.param3 = r.readInt32();
				act.param4 = r.readLong();
				act.targetGroup = r.readInt32();
				act.targetId = r.readInt32();
				act.cameraX = r.readInt32();
				act.cameraY = r.readInt32();
				act.memo = r.readString();
				a.actionCommands.Add(act);
			});
		}

		/// <summary>Skill id, the class's skill n (its line is n): refused while its line waits; else its wait starts, and the notices follow: the used
		/// skill, then each waiting line (count; line, line's wait left, the skill's wait, left).</summary>
		private static void useSkill(Session session, Dictionary<int, (Skill skill, long end)> waits, int id, int n)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (waits.TryGetValue(n, out var wait) && wait.end > now)
				return;
			waits[n] = (s_skills[n - 1], now + s_skills[n - 1].down);
			session.send(SV_USEDSKILLINFO_NOTIFY, new WireWriter().writeInt32(id));
			List<int> lines = new List<int>();
			foreach (KeyValuePair<int, (Skill skill, long end)> e in waits)
				if (e.Value.end > now)
					lines.Add(e.Key);
			WireWriter w = new WireWriter().writeInt32(lines.Count);
			foreach (int line in lines)
			{
				int left = (int)(waits[line].end - now);
				w.writeInt32(line).writeInt32(left).writeInt32(waits[line].skill.down).writeInt32(left);
			}
			session.send(SV_SKILLSTATUS_NOTIFY, w);
		}

		// Position (x, y, z), jump counter, command.
		private static void readHead(WireReader r, Action act)
		{
			r.readInt32();
			r.readInt32();
			r.readInt32();
			act.jumpCounter = r.readInt32();
			act.command = r.readInt32();
		}

		/// <summary>A character's full HP and MP at a level (the own character's and a party member's).</summary>
		public static int hpMax(int level) { return 80 + 20 * level; }
		public static int mpMax(int level) { return 30 + 10 * level; }
		/// <summary>The exp and the skill exp a level needs to the next.</summary>
		public static int expMax(int level) { return 100 * level; }
		public static int skillExpMax(int level) { return 50 * level; }

		private static bool knows(Character c, int skillId)
		{
			int n = skillId - 100 * (c.classId + 1);
			return n >= 1 && n <= s_skills.Length && c.level >= 2 * n - 3;
		}

		/// <summary>Status (id, class, sex, level, HP, max, MP, max, exp, exp to next, charge, skill exp, skill exp to next, the account's money), then the known skills.</summary>
		private static void status(Session session, Account a)
		{
			Character c = a.find(a.lastPlayedCharacterId);
			if (c == null)
			{
				Server.log?.WriteLine("[server] status request without a selected character");
				return;
			}
			int hp = hpMax(c.level), mp = mpMax(c.level);
			session.send(SV_MY_PLSTATUS_NOTIFY, new WireWriter().writeInt32(c.id).writeInt32(c.classId).writeInt32(c.sex).writeInt32(c.level)
				.writeInt32(hp).writeInt32(hp).writeInt32(mp).writeInt32(mp).writeInt32(c.exp).writeInt32(expMax(c.level)).writeInt32(0)
				.writeInt32(c.skillExp).writeInt32(skillExpMax(c.level)).writeInt32(a.money));
			List<int> known = new List<int>();
			for (int n = 1; n <= s_skills.Length; n++)
				if (knows(c, 100 * (c.classId + 1) + n))
					known.Add(n);
			WireWriter w = new WireWriter().writeInt32(known.Count);
			foreach (int n in known)
			{
				Skill k = s_skills[n - 1];
				w.writeInt32(100 * (c.classId + 1) + n).writeString(k.name).writeInt32(k.icon).writeInt32(k.target).writeInt32(k.subTarget);
				w.writeInt32(k.range).writeInt32(k.cast).writeInt32(k.mana).writeInt32(0).writeInt32(k.down).writeInt32(k.effect);
				w.writeInt32(n).writeBool(k.charge).writeString(k.name + ": MP " + k.mana + ", 再使用 " + k.down / 1000 + " 秒");
			}
			session.send(SV_SKILLLIST_NOTIFY, w);
		}
	}
}
