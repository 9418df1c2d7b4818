/*
 * Shared helpers for the wl3d code: fixed display offsets and font sizes, replace and split on
 * wrap.String, raising the base draw priority, a forced garbage collection that is logged, and
 * level-tagged logging to standard error.
 */
using System;

namespace wl3d
{
	public static partial class Utilwl3d
	{
		// 表示位置のずれ (仮想画面の左上が原点なので 0)
		public const int DISPLAY_COFS_X = 0;
		public const int DISPLAY_COFS_Y = 0;
		// 文字の大きさ (高さ, ベースラインまで)
		public const int FONT_TINY_HEIGHT = 20;
		public const int FONT_TINY_ASCENT = 16;
		public static readonly drawLib.Font FONT_TINY = new drawLib.Font(FONT_TINY_HEIGHT, FONT_TINY_ASCENT);
		public static readonly drawLib.Font FONT_SMALL = new drawLib.Font(24, 19);

		// src の中の tag を全て value に置き換える
		public static wrap.String replaceString(wrap.String src, wrap.String tag, wrap.String value) {
			// An empty tag would make string.Replace throw, so the text comes back unchanged
			// instead.
			if (src == null || tag == null || tag.Length() == 0) return src;
			// A null value removes every tag.
			return src.Replace(tag.ToString(), (value == null) ? string.Empty : value.ToString());
		}

		// src を sep で区切る (空の区切りは除く)。src が null なら null
		public static wrap.String[] splitString(wrap.String src, string sep) {
			if (src == null) return null;
			// Empty pieces are dropped, so "a,,b" split on "," gives only "a" and "b".
			string[] parts = src.ToString().Split(new[] { sep }, StringSplitOptions.RemoveEmptyEntries);
			wrap.String[] ret = new wrap.String[parts.Length];
			for (int i = 0; i < parts.Length; i++) ret[i] = new wrap.String(parts[i]);
			return ret;
		}

		// 描画の基準 priority を上げる
		public static void priAdd() {
			priAdd(1);
		}

		public static void priAdd(int add) {
			drawLib.GuiManager.addBasePriority(add);
		}

		// 使わなくなったものを片付ける
		public static void systemGC(string from) {
			// This is a full blocking collection, which runs before the message is logged.
			GC.Collect();
			log(2, "systemGC: " + from);
		}

		public static DrawScrollText createDrawScrollText() {
			return new DrawScrollText();
		}

		// ログ出力 (level: 2=情報, 3=警告, 4=エラー)。標準エラーへ書く
		public static void log(int level, string msg) {
			// Any level 4 or above is tagged E, 3 is W, and everything below, including 0 and 1,
			// is I.
			string tag = (level >= 4) ? "E" : (level == 3) ? "W" : "I";
			Console.Error.WriteLine("[" + tag + "] " + msg);
		}
	}
}
