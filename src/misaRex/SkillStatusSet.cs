/*
 * Stores one buff line's cooldown as received and reports what remains at the moment of each read.
 * Only getBaseDownTime and getUpdateTime age their value; getDownTime returns it raw.
 */
namespace misaRex
{
	// バフの系統ごとの再使用待ち (SV_SKILLSTATUS_NOTIFY). 時間は ms. 系統の待ちと残りは受け取った時の値で, 読む時にはそこから過ぎた分を引く.
	public class SkillStatusSet
	{
		public int m_lineId;
		public int m_baseDownTime;	// 系統の待ち
		public int m_downTime;		// 使ったもの自体の待ち
		public int m_updateTime;	// 残り
		public long m_recvTime;		// 受け取った時刻

		public int getLineId()
		{
			return m_lineId;
		}

		public int getBaseDownTime()
		{
			return left(m_baseDownTime);
		}

		public int getDownTime()
		{
			return m_downTime;
		}

		public int getUpdateTime()
		{
			return left(m_updateTime);
		}

		private int left(int time)
		{
			// Elapsed time since m_recvTime is subtracted and floored at 0: 3000 received 1200 ms
			// ago gives 1800, and after 3500 ms it gives 0.
			return (int)System.Math.Max(0L, time - (wrap.JavaSystem.currentTimeMillisStatic() - m_recvTime));
		}
	}
}
