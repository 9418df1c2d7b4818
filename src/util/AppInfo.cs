/*
 * Static build settings read across the client: connection build type, UI language, app id and
 * version.
 */
namespace util
{
	/// <summary>
	/// アプリの版と作り (接続先の種類, 言語).
	/// </summary>
	public static class AppInfo
	{
		public enum BUILD_TYPE
		{
			BUILD_UNITY_DEV,
			BUILD_UNITY_DEV_HTTPCONNECT,
			BUILD_CONNECT_REAL,
		}

		public enum LANGUAGE
		{
			JAPANESE,
			ENGLISH,
			KOREAN,
			TAIWAN,
		}

		public static BUILD_TYPE buildSetting = BUILD_TYPE.BUILD_CONNECT_REAL;
		public static LANGUAGE language = LANGUAGE.JAPANESE;
		public static string appId = "misarex";
		/// <summary>
		/// appVersionEscape is computed from this value once, when the class initializes, so
		/// assigning appVersion later does not change it.
		/// </summary>
		public static string appVersion = "1.0.0";
		/// <summary>URL に入れられる形の版.</summary>
		public static string appVersionEscape = System.Uri.EscapeDataString(appVersion);
	}
}
