namespace mainMode
{
	using misaRex;

	/// <summary>
	/// Stand-in for the zone login mode, whose class is not part of this client's source:
	/// it leads straight into the game-main mode.
	/// </summary>
	public class ModeZoneLogin : IMainMode
	{
		private GameDataSet m_iGDS;

		public ModeZoneLogin(GameDataSet gds)
		{
			m_iGDS = gds;
		}

		public void cleanUp()
		{
		}

		public void start()
		{
		}

		public void keyEventProceed()
		{
		}

		public void proceed()
		{
			m_iGDS.setGameMode(GameDataSet.GAMEMODE.MAIN, "ModeZoneLogin.proceed()");
		}

		public void draw()
		{
		}
	}
}
