/*
 * Boxes an int with value equality and hash, so it works as a Hashtable key, and parses text into
 * an int with Java-style checks.
 */
using System;

namespace wrap
{
	// java.lang.Integer 相当
	public class Integer
	{
		private int value;

		public Integer(int n) {
			value = n;
		}

		public int intValue() {
			return value;
		}

		public override bool Equals(object obj) {
			return (obj is Integer) && ((Integer)obj).value == value;
		}

		public override int GetHashCode() {
			return value;
		}

		public override string ToString() {
			return value.ToString();
		}

		// 10進数の文字列から値に変換する
		public static int parseInt(String s) {
			return parseInt(s, 10);
		}

		// Java と同じく符号 (+/-) と基数 2-36 の数字 (大小文字可) のみ受け付け、
		// それ以外や範囲外は FormatException (NumberFormatException 相当)
		public static int parseInt(String s, int radix) {
			if (s == null) throw new FormatException("null");
			if (radix < 2 || radix > 36) throw new FormatException("radix " + radix);
			string str = s.ToString();
			int i = 0;
			bool negative = false;
			if (str.Length > 0 && (str[0] == '-' || str[0] == '+')) {
				negative = (str[0] == '-');
				i = 1;
			}
			// An empty string or a lone sign has no digits, so it is rejected.
			if (i >= str.Length) throw new FormatException("For input string: \"" + str + "\"");
			long result = 0;
			for (; i < str.Length; i++) {
				int d = digit(str[i]);
				if (d < 0 || d >= radix) throw new FormatException("For input string: \"" + str + "\"");
				result = result * radix + d;
				// The check runs after each digit, so the long never grows far. The negative limit
				// is one larger, so "-2147483648" is accepted.
				if (result > (negative ? 0x80000000L : 0x7fffffffL)) throw new FormatException("For input string: \"" + str + "\"");
			}
			// Negating in long before the cast keeps the minimum: 2147483648 becomes -2147483648.
			return (int)(negative ? -result : result);
		}

		private static int digit(char c) {
			if (c >= '0' && c <= '9') return c - '0';
			// Letters in either case map to 10 through 35; the caller then rejects any digit not
			// below the radix, such as 'g' in base 16.
			if (c >= 'a' && c <= 'z') return c - 'a' + 10;
			if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
			return -1;
		}
	}
}
