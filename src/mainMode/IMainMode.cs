namespace mainMode
{
	/// <summary>
	/// ゲームモード. 切り替え時に cleanUp と start、以後毎フレーム keyEventProceed, proceed, draw.
	/// </summary>
	public interface IMainMode
	{
		void cleanUp();
		void start();
		void keyEventProceed();
		void proceed();
		void draw();
	}
}
