/*
 * Holds the chat lines to display. Setting the visible mode rebuilds them from the game data's
 * message window, and mode 0 or a missing GameDataSet gives an empty list.
 */
namespace misaRex
{
	using System.Collections.Generic;
	using String = wrap.String;

	/// <summary>
	/// チャットの表示. 表示モード 0 は閉じている, 1 は今のタブのログを出している.
	/// </summary>
	public class CMessageUI
	{
		private int m_visibleMode;
		private List<String> m_lines = new List<String>();

		public int getVisibleMode()
		{
			return m_visibleMode;
		}

		public void setVisibleMode(int mode)
		{
			m_visibleMode = mode;
			updateList();
		}

		/// <summary>出している行を今のタブのログで作り直す.</summary>
		public void updateList()
		{
			GameDataSet gds = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
			// A fresh list comes back on every call, so a list returned earlier by getLines is not
			// changed later.
			m_lines = m_visibleMode == 0 || gds == null ? new List<String>() : gds.m_MessageWindow.getCurrentMessages();
		}

		public List<String> getLines()
		{
			return m_lines;
		}
	}
}
