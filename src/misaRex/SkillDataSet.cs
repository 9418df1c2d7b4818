/*
 * Plain record for one learned skill: public fields are filled from outside and read through a few
 * getters that return the stored values unchanged. Times are milliseconds per the field notes, and
 * no member checks or converts any value.
 */
namespace misaRex
{
	using String = wrap.String;

	// 覚えたスキル 1 つ (SV_SKILLLIST_NOTIFY の 1 件).
	public class SkillDataSet
	{
		public int m_id;
		public String m_name;
		public int m_iconId;			// 1 から
		public int m_targetType;		// 3 は自分
		public int m_subTargetType;
		public int m_targetRange;		// 負なら距離を見ない
		public int m_castingTime;		// ms
		public int m_needMana;
		public int m_needHp;
		public int m_downTime;			// ms
		public int m_skillEffectType;	// 0..4 (再使用バーの色)
		public int m_buffLine;
		public bool m_elementalCharge;	// エレメンタルチャージが満ちている時だけ使える
		public String m_info;

		public int getId()
		{
			return m_id;
		}

		public String getName()
		{
			return m_name;
		}

		public String getSkillInfo()
		{
			return m_info;
		}

		public int getBuffLine()
		{
			return m_buffLine;
		}

		public bool isElementalCharge()
		{
			return m_elementalCharge;
		}
	}
}
