/*
 * Waits for a reconnection started through CharacterListManager. open asks for the character data
 * to be downloaded and starts the auto connect. proceed, run each frame, watches the shared
 * AutoConnect until it is connected or in error, then records which one and goes inactive.
 */
namespace misaRex
{
	/// <summary>
	/// 「おひさしぶり」から前のアカウントで繋ぎ直す間の画面. 繋がるか失敗すると終わる.
	/// </summary>
	public class CConnectLoginWindow
	{
		private bool m_active;
		private bool m_connected;

		/// <summary>前のアカウントでログインし直す.</summary>
		public void open()
		{
			InstanceManager im = InstanceManager.getInstance();
			((GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET)).setNeedDownloadCharacter(true);
			((CharacterListManager)im.getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).startAutoConnect("CConnectLoginWindow");
			m_active = true;
			m_connected = false;
		}

		public bool isActive() { return m_active; }
		public bool isConnected() { return m_connected; }

		public void proceed(float oneFrameSpeed)
		{
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			if (!m_active) return;
			if (ac.isConnected() || ac.isError())
			{
				// When this is false, the attempt ended in an AutoConnect error.
				m_connected = ac.isConnected();
				m_active = false;
			}
		}
	}
}
