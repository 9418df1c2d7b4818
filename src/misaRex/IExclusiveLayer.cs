/*
 * Declares what a window layer must supply so one caller can drive any layer alike: lifecycle
 * calls, per-frame input and update that each return a flag, and drawing.
 */
namespace misaRex
{
	/// <summary>
	/// 排他レイヤー（ウィンドウ）. GameDataSet.changeExclusiveLayer で開き、毎フレーム GameMain から回される.
	/// </summary>
	public interface IExclusiveLayer
	{
		void cleanup();
		wrap.String getTypeName();
		bool isOpenLayer();
		bool openLayer(int param);
		void closeLayer();
		void exitLayer();
		bool keyEventProceed(util.MultiKeyInput mkeyInput);
		bool proceed(float oneFrameSpeed);
		bool isReturnMenu();
		void draw(drawLib.Graphics g);
		void rotateSetting();
	}
}
