namespace mainMode
{
	using misaRex;

	/// <summary>
	/// Stand-in for the zone login mode, whose class is not part of this client's source:
	/// on the same game server it keeps the character select's connection; otherwise it connects
	/// and logs in on m_gsId. Then it leads into the game-main mode (back to the character select
	/// when the login fails).
	/// </summary>
	public class ModeZoneLogin : IMainMode
	{
		private GameDataSet m_iGDS;
		private AutoConnect m_ac;

		public ModeZoneLogin(GameDataSet gds)
		{
			m_iGDS = gds;
		}

		public void cleanUp()
		{
			m_ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
		}

		public void start()
		{
		}

		public void keyEventProceed()
		{
		}

		public void proceed()
		{
			// No connection (moving to another game server, or it dropped): connect and log in on m_gsId.
			if (m_ac.UseConnect == AutoConnect.USE_CONNECT.OFF)
			{
				m_ac.UseConnect = AutoConnect.USE_CONNECT.USE;
			}
			m_ac.proceed();
			if (m_ac.UseConnect == AutoConnect.USE_CONNECT.DETACH || m_ac.isConnected())
			{
				m_iGDS.setGameMode(GameDataSet.GAMEMODE.MAIN, "ModeZoneLogin.proceed()");
			}
			else if (m_ac.isError())
			{
				m_iGDS.setGameMode(GameDataSet.GAMEMODE.CHARASEL2, "ModeZoneLogin.proceed()");
			}
		}

		public void draw()
		{
		}
	}
}
