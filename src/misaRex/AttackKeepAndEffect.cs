namespace misaRex
{
	using String = wrap.String;

	/// <summary>
	/// ゲームメインの行動コマンドの送り手. 自キャラの位置とジャンプ回数を付けてサーバーへ送る.
	/// </summary>
	public class AttackKeepAndEffect
	{
		/// <summary>commandIndex は wlActionCommand.COMMAND_INDEX.</summary>
		public bool clientActionCommandNotify(int command, int commandIndex, int param, String memo)
		{
			InstanceManager im = InstanceManager.getInstance();
			GameDataSet gds = (GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET);
			SendMessage sm = (SendMessage)im.getInstance(INSTANCEID.SENDMESSAGE);
			// Position and jump counter are read at send time, so each command carries the current
			// state. Returns the send result.
			return sm.clientActionCommandNotify(gds.m_myPos, gds.getJumpCounter(), command, commandIndex, param, memo);
		}
	}
}
