/*
 * Holds class id and level; GetClassBit turns the id into a one-bit mask, e.g. id 2 gives 4.
 */
namespace misaRex
{
	// 自分のキャラの職とレベル (SV_MY_PLSTATUS_NOTIFY で GameDataSet.recvMyStatus が入れる).
	public partial class MyStatus
	{
		public int m_classId;
		public int m_level;

		public int GetClassBit()
		{
			return 1 << m_classId;
		}

		public int GetLevel()
		{
			return m_level;
		}
	}
}
