// One character of the stand-in's account, written to the client in the character list's record form.
namespace GameServer
{
	public class Character
	{
		public int id;
		public string name;
		public string oldName;
		public int classId;
		public int level = 1;
		public int exp;
		public int skillExp;
		public int sex;
		public int face;
		public int hairType;
		public int hairColor;
		public int[] equip = new int[0];
		public int zoneId;
		public string zoneName;
		public int gsId;
		public int zoneImageId;
		public int zoneIdCM;
		public string zoneNameCM;
		public int gsIdCM;
		public int zoneImageIdCM;
		public bool isChallengeMap;
		public bool isEndTrial;
		/// <summary>0 none, 1 or 2: the server asks for a new name (2 is the variant notice).</summary>
		public int needChangeName;

		public void write(WireWriter w)
		{
			w.writeInt32(id).writeString(name).writeString(oldName);
			w.writeInt32(classId).writeInt32(level).writeInt32(sex).writeInt32(face).writeInt32(hairType).writeInt32(hairColor);
			w.writeInt8(equip.Length);
			foreach (int e in equip)
				w.writeInt32(e);
			w.writeInt32(zoneId).writeString(zoneName).writeInt32(gsId).writeInt32(zoneImageId);
			w.writeInt32(zoneIdCM).writeString(zoneNameCM).writeInt32(gsIdCM).writeInt32(zoneImageIdCM);
			w.writeBool(isChallengeMap).writeBool(isEndTrial).writeInt8(needChangeName);
		}
	}
}
