namespace mainMode
{
	using misaRex;

	/// <summary>
	/// Stand-in for the title and news modes, whose classes are not part of this client's source:
	/// it leads straight back into the character select.
	/// </summary>
	public class ModeTitle : IMainMode
	{
		private GameDataSet m_iGDS;

		public ModeTitle(GameDataSet gds)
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
			m_iGDS.setGameMode(GameDataSet.GAMEMODE.CHARASEL2, "ModeTitle.proceed()");
		}

		public void draw()
		{
		}
	}
}
