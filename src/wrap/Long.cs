/*
 * Holds one 64-bit integer and offers static helpers that turn values into text in base 10, 16, 8
 * or 2 and parse text back into numbers.
 */
using System;

namespace wrap
{
	public class Long
	{
		private long	value;

		public Long(long n) {
			value = n;
		}

		/// <summary>
		/// Compares the held value with another Long or with a boxed long. Any other type,
		/// including null, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			// 型もしくは中身が一致していれば同じとみなす。
			if (obj is Long) {
				return ((long)value == ((Long)obj).longValue());
			} else if (obj is long) {
				return ((long)value == (long)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		// 値を文字列に変換する
		public static String toString(long val) {
			return new String(val.ToString());
		}

		// 指定した値を指定した基数で文字列に変換する
		public static String toString(long val, int radix) {
			// Convert.ToString accepts only radix 2, 8, 10 or 16 and throws for any other radix.
			// In bases other than 10, negative values come out as two's complement.
			return new String(Convert.ToString(val, radix));
		}

		// 値を16進数文字列に変換する
		public static String toHexString(long val) {
			// Gives lowercase digits with no prefix; for example, 255 gives "ff".
			return new String(val.ToString("x"));
		}
	
		// 値を8進数文字列に変換する
		public static String toOctalString(long val) {
			return new String(Convert.ToString(val, 8 ));
		}

		// 値を2進数文字列に変換する
		public static String toBinaryString(long val) {
			return new String(Convert.ToString(val, 2 ));
		}

		// 文字列から値に変換する
		public static long parseLong(string s, int radix) {
			// Throws for a radix other than 2, 8, 10 or 16, for text that is not a number, and for
			// values that fall outside the long range.
			return Convert.ToInt64(s, radix);
		}

		// 文字列から値に変換する
		public static long parseLong(String s, int radix) {
			return parseLong(s.ToString(), radix);
		}

		// 文字列(10進数 符号付)から値に変換する
		public static long parseLong(String s) {
			// Uses long.Parse with the current culture and throws on empty, malformed or
			// overflowing text.
			return long.Parse(s.ToString());
		}

		// 文字列からLong値に変換する
		public static Long valueOf(String s) {
			return new Long(Long.parseLong(s));
		}

		// プリミティブ値を返す
		public long longValue() {
			return this.value;
		}

		public override string ToString() {
			return value.ToString();
		}
	}
}
