// The stand-in's one account: a free member (course 0) with no paid points and its characters. Only a test's own
// call (setCourseFlags, setPaidPoints) changes the membership or the points. Lock the account around any use.
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public class Account
	{
		public const int SLOT_MAX = 4;
		public const int START_ZONE_ID = 2001;
		public const string START_ZONE_NAME = "はじまりの町";
		public const int CM_ZONE_ID = 7005;
		public const string CM_ZONE_NAME = "ドラゴンタワー";

		public class Action
		{
			public int type, characterId, param2, param3, param4;
			public string name, paramS1, memo;
		}

		private int m_courseFlags;
		private int m_paidPoints;
		private int m_nextId = 1001;
		public readonly List<Character> characters = new List<Character>();
		public readonly List<Action> actions = new List<Action>();
		public readonly ItemService items = new ItemService();
		public readonly List<GameMainCommands.Action> actionCommands = new List<GameMainCommands.Action>();
		public int lastPlayedCharacterId = -1;
		/// <summary>The account's money (ロンド): the status notice sends it, the shops change it.</summary>
		public int money = 1000;
		public bool lastPlayChallengeMapMode;

		public Account()
		{
			Character rio = addCharacter("リオ", 0, 0, 0, 0, 0, 2);
			rio.exp = 60;
			rio.skillExp = 20;
			// one the server asks to rename (list flag 1): selecting it leads through the rename
			addCharacter("ミナ", 1, 2, 1, 1, 1, 2).needChangeName = 1;
		}

		public int getCourseFlags() { lock (this) return m_courseFlags; }
		public void setCourseFlags(int courseFlags) { lock (this) m_courseFlags = courseFlags; }
		public int getPaidPoints() { lock (this) return m_paidPoints; }
		public void setPaidPoints(int points) { lock (this) m_paidPoints = points; }

		public Character find(int id)
		{
			return characters.Find(c => c.id == id);
		}

		public bool isNameTaken(string name)
		{
			return characters.Exists(c => c.name == name);
		}

		public Character addCharacter(string name, int sex, int classId, int face, int hairType, int hairColor, int gsId)
		{
			Character c = new Character {
				id = m_nextId++, name = name, oldName = name, sex = sex, classId = classId, face = face,
				hairType = hairType, hairColor = hairColor, zoneId = START_ZONE_ID, zoneName = START_ZONE_NAME,
				gsId = gsId, zoneIdCM = CM_ZONE_ID, zoneNameCM = CM_ZONE_NAME, gsIdCM = gsId,
			};
			characters.Add(c);
			return c;
		}

		/// <summary>A hash of the list's content (FNV-1a over each character's id, name, class, level and zones), as 8 hex digits.</summary>
		public string listHash()
		{
			uint h = 2166136261;
			foreach (Character c in characters)
				foreach (byte b in Encoding.UTF8.GetBytes(c.id + "/" + c.name + "/" + c.classId + "/" + c.level + "/" + c.zoneId + "/" + c.zoneIdCM + ";"))
					h = (h ^ b) * 16777619;
			return h.ToString("x8");
		}

		/// <summary>The character list body: slots, last played id, its challenge-map mode, challenge-map record, hash, characters.</summary>
		public byte[] listBody()
		{
			WireWriter w = new WireWriter().writeInt32(SLOT_MAX).writeInt32(lastPlayedCharacterId).writeBool(lastPlayChallengeMapMode);
			w.writeBool(characters.Exists(c => c.isChallengeMap)).writeString8(listHash()).writeInt32(characters.Count);
			foreach (Character c in characters)
				c.write(w);
			return w.toArray();
		}
	}
}
