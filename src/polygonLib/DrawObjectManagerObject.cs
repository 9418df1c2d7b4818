// Plain stand-in for one object of the 3D world (see DrawObjectManager): its group, id, name, position, lock state
// and the skill target types it accepts.
namespace polygonLib
{
	using wl3d;

	public class DrawObjectManagerObject
	{
		public int m_group;
		public int m_id;
		public Vector3D m_pos = new Vector3D();
		public int m_targetTypeBits;	// 1 << 対象種別 の和
		public int m_burstComboLimitSec;
		public int m_burstComboLeftSec;
		public wrap.String m_name = new wrap.String("");
		public int m_monsterLockState;	// 2, 4: 他の人が押さえている

		public int getMonsterLockState()
		{
			return m_monsterLockState;
		}

		public bool okTargetType(int targetType)
		{
			return targetType >= 0 && targetType < 32 && (m_targetTypeBits & (1 << targetType)) != 0;
		}

		// pos からの距離 (ofs を引く)
		public float calcDist(Vector3D pos, int ofs)
		{
			float dx = m_pos.x - pos.x, dy = m_pos.y - pos.y, dz = m_pos.z - pos.z;
			return (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz) - ofs;
		}
	}
}
