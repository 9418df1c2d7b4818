namespace drawLib
{
	/// <summary>
	/// 表示設定のビットを名前で持つポップアップダイアログ. Clear にビットの和を渡す.
	/// </summary>
	public class MSPopupDialog : UI_MessageDialog
	{
		public enum DISPLAY_SETTING
		{
			DRAW_STRING = 1,
			START_CENTERING = ATTR_START_CENTERING,		// 開く時に画面の中央へ
			END_CENTERING = ATTR_END_CENTERING,			// 文字を中央寄せ
		}
	}
}
