namespace misaRex
{
	// バフの系統ごとの再使用待ち (SV_SKILLSTATUS_NOTIFY). 時間は ms.
	public class SkillStatusSet
	{
		public int m_lineId;
		public int m_baseDownTime;	// 待ちの全体
		public int m_downTime;		// 使ったもの自体の待ち
		public int m_updateTime;	// 残り

		public int getLineId()
		{
			return m_lineId;
		}

		public int getBaseDownTime()
		{
			return m_baseDownTime;
		}

		public int getDownTime()
		{
			return m_downTime;
		}

		public int getUpdateTime()
		{
			return m_updateTime;
		}
	}
}
