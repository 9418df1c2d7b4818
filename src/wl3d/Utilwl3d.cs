using System;

namespace wl3d
{
	public static class Utilwl3d
	{
		// ログ出力 (level: 2=情報, 3=警告, 4=エラー)。標準エラーへ書く
		public static void log(int level, string msg) {
			string tag = (level >= 4) ? "E" : (level == 3) ? "W" : "I";
			Console.Error.WriteLine("[" + tag + "] " + msg);
		}
	}
}
