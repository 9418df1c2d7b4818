/*
 * Forwards class-name lookups to GameDataSet.getClassName and keeps the paid-point balance, which
 * SetAccountPoint overwrites and GetAccountPoint reads.
 */
namespace misaRex
{
	/// <summary>
	/// 自分のキャラの状態.
	/// </summary>
	public partial class MyStatus
	{
		public wrap.String GetClassName(int classId, bool display)
		{
			return GameDataSet.getClassName(classId, display);
		}

		private int m_accountPoint;

		/// <summary>有料ポイントの残り. ガチャの応答ごとにサーバーが知らせる.</summary>
		public int GetAccountPoint()
		{
			return m_accountPoint;
		}

		public void SetAccountPoint(int point)
		{
			m_accountPoint = point;
		}
	}
}
