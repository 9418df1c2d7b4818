namespace misaRex
{
	/// <summary>
	/// 読み込み待ちの間のミニゲーム. 表示するかだけを持つ.
	/// </summary>
	public class CMiniGame
	{
		private bool m_visible;

		public void setVisible(bool visible) { m_visible = visible; }
	}
}
