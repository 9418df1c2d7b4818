/*
 * Resolves the game server host and port. Each comes from an environment variable first, and
 * otherwise from a key=value line in the server_setting text resource. It also maps
 * AppInfo.language to locale strings.
 */
namespace util
{
	using System;
	using UnityEngine;
	using String = wrap.String;

	/// <summary>
	/// 起動時の設定. ゲームサーバーのホストとポートは環境変数 GAME_SERVER_HOST / GAME_SERVER_PORT,
	/// 無ければ Resources の server_setting ("host=..." "port=..." の行) から読む.
	/// </summary>
	public static class BootOption
	{
		public const string ENV_HOST = "GAME_SERVER_HOST";
		public const string ENV_PORT = "GAME_SERVER_PORT";
		public const string SETTING_FILE = "server_setting";

		private static string getSetting(string env, string key)
		{
			string value = Environment.GetEnvironmentVariable(env);
			if (!string.IsNullOrEmpty(value))
			{
				// A set, non-empty environment variable wins over the resource file.
				return value.Trim();
			}
			TextAsset text = Resources.Load(SETTING_FILE) as TextAsset;
			if (text == null)
			{
				return null;
			}
			foreach (string line in text.text.Split('\n'))
			{
				// Splitting into at most two parts keeps any '=' inside the value. Trimming drops
				// spaces and a trailing '\r'. The first line with the key wins.
				string[] kv = line.Split('=', 2);
				if (kv.Length == 2 && kv[0].Trim() == key)
				{
					return kv[1].Trim();
				}
			}
			return null;
		}

		public static string getServerHost()
		{
			return getSetting(ENV_HOST, "host") ?? "";
		}

		/// <summary>ゲームサーバーのポート (TCP の接続と HTTP の両方). 設定が無ければ 0.</summary>
		public static int getDefaultStartTCPPort()
		{
			int port;
			// Missing or non-numeric port text fails TryParse and gives 0.
			return int.TryParse(getSetting(ENV_PORT, "port"), out port) ? port : 0;
		}

		public static String getLocale()
		{
			switch (AppInfo.language)
			{
			case AppInfo.LANGUAGE.ENGLISH:
				return new String("en-us");
			case AppInfo.LANGUAGE.KOREAN:
				return new String("ko-kr");
			case AppInfo.LANGUAGE.TAIWAN:
				return new String("zh-tw");
			default:
				return new String("ja-jp");
			}
		}

		/// <summary>"ja", "en", "ko", "zh".</summary>
		public static string getAppliLanguage()
		{
			// Takes the locale's first two letters, e.g. "zh-tw" gives "zh".
			return getLocale().ToString().Substring(0, 2);
		}
	}
}
