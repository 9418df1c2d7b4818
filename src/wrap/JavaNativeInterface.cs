namespace wrap
{
	// ネイティヴのポップアップ/ブラウザ (Web ビュー) への橋渡し。
	// この版は素の代役: 開くよう頼まれた URL を覚えるだけで、画面は出さない。
	// ポップアップは開いた直後に閉じた (3 = 終了) ものとして報告し、選択 URL は無い (null)。
	public static class JavaNativeInterface
	{
		// getStatusPopup の値: 0 開始, 1 描画中, 2 Web ビュー, 3 終了, 4 終了して Web ビュー起動, -1 要クローズ
		public const int POPUP_STATUS_END = 3;

		private static int ms_statusPopup = POPUP_STATUS_END;
		private static String ms_popupURL;
		private static String ms_browserURL;

		public static String popupURL { get { return ms_popupURL; } }
		public static String browserURL { get { return ms_browserURL; } }

		public static void startPopup(String url, String appVersion) {
			wl3d.Utilwl3d.log(2, "JavaNativeInterface.startPopup: " + url);
			ms_popupURL = url;
			ms_statusPopup = POPUP_STATUS_END;
		}

		public static int getStatusPopup() {
			return ms_statusPopup;
		}

		public static void initStatusPopup() {
			ms_statusPopup = POPUP_STATUS_END;
		}

		public static void closePopup() {
			ms_statusPopup = POPUP_STATUS_END;
		}

		public static String getPopupSelectURL() {
			return null;
		}

		public static void startBrowserURL(String url, int param, int maxCharaLevel) {
			ms_browserURL = url;
		}
	}
}
