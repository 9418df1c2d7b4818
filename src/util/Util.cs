using UnityEngine;

namespace util
{
	public static class Util
	{
		// 文字の幅を文字ごとに測る (全角と半角で幅が違う)
		public const bool GLOBAL_FONT_SYSTEM = true;
		// 開発用: HTTP への切り替えを 24 時間でなく 3 分で試す
		public const bool DEBUG_HTTPCHANGE_TIME = false;
		// 開発版 (BUILD_UNITY_DEV) の仮の uid の元
		public const int DEBUG_TEST_SERVER_UID = 123400000;
		private static System.Collections.Generic.Dictionary<int, string> s_message;

		// メッセージ表 (Resources/message.txt, 1 行に "番号<TAB>文字列") の文字列. 無い番号は空
		public static wrap.String getGameMessage(int id) {
			if (s_message == null) {
				s_message = new System.Collections.Generic.Dictionary<int, string>();
				TextAsset table = Resources.Load<TextAsset>("message");
				foreach (string line in (table == null) ? new string[0] : table.text.Split('\n')) {
					int tab = line.IndexOf('\t');
					int no;
					if (tab > 0 && int.TryParse(line.Substring(0, tab), out no)) {
						s_message[no] = line.Substring(tab + 1).TrimEnd('\r');
					}
				}
			}
			string s;
			return new wrap.String(s_message.TryGetValue(id, out s) ? s : string.Empty);
		}

		// x を中心に文字列を描く (y はベースライン)
		public static void centerlingDrawString(drawLib.Graphics g, wrap.String str, int x, int y) {
			g.drawString(str, x - wl3d.Utilwl3d.FONT_TINY.getBBoxWidth(str) / 2, y);
		}

		// データの MD5 (16 バイト). サーバーが知らせるハッシュと比べる
		public static byte[] makeHash(byte[] data) {
			return System.Security.Cryptography.MD5.HashData(data);
		}

		// スマートフォン (iOS/Android) 向けの実行か
		public static bool isConnectSmartPhonePlatform() {
			return isNativeSmartPhonePlayer();
		}

		// iOS/Android のネイティヴプレイヤーで動いているか (このコンソールでは false)
		public static bool isNativeSmartPhonePlayer() {
			return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		}
	}
}
