/*
 * Groups one other player's status as plain public fields, with no methods.
 */
namespace misaRex
{
	// 他のプレイヤー (パーティのメンバー) の名前と状態
	public class PlayerDataSet
	{
		public int m_id, m_level, m_hp, m_hpMax, m_mp, m_mpMax, m_elementalCharge;
		public wrap.String m_name;
		public bool m_isLeader;
	}
}
