/*
 * Holds sex, money and elemental power; GetSexBit maps sex id 0 to mask 1 and id 1 to mask 2.
 */
namespace misaRex
{
	// 自分のキャラの性別と所持金 (SV_MY_PLSTATUS_NOTIFY で入る)・エレメンタルパワー (持ち物の表示と装備の制限で読む).
	public partial class MyStatus
	{
		public int m_sexId;
		public int m_money;
		public int m_elementalPower;

		public int GetSexBit() { return 1 << m_sexId; }
		public int GetMoney() { return m_money; }
		public int GetElementalPower() { return m_elementalPower; }
	}
}
