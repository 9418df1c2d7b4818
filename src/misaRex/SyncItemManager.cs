/*
 * Holds the observers that the receive handlers notify; cleanup empties that list and touches
 * nothing else.
 */
namespace misaRex
{
	/// <summary>
	/// 所持アイテムの同期. キャラ選択に入る度に前のキャラの分を捨てる.
	/// </summary>
	public partial class SyncItemManager
	{
		private System.Collections.Generic.List<observer.ISyncItemManagerObserver> m_observers = new System.Collections.Generic.List<observer.ISyncItemManagerObserver>();

		public void cleanup()
		{
			m_observers.Clear();
		}
	}
}
