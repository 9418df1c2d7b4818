/*
 * An immutable text value that converts implicitly to and from C# string, with Java-style methods.
 * Its equality and hash follow the content. Concatenation writes null as "null".
 */
using System;

namespace wrap
{
	// java.lang.String 相当 (不変)。中身で比較・ハッシュするので Hashtable のキーにできる。
	public sealed class String
	{
		private readonly string value;

		public String() {
			value = string.Empty;
		}

		public String(string s) {
			// A null C# string becomes empty, so value is never null.
			value = s ?? string.Empty;
		}

		public String(String s) {
			value = (s == null) ? string.Empty : s.value;
		}

		public static implicit operator String(string s) {
			// Null stays null here, so a null string stays distinguishable from an empty one.
			return (s == null) ? null : new String(s);
		}

		// C# の string を取る所 (ログ、表示) へそのまま渡せるように
		public static implicit operator string(String s) {
			return (s == null) ? null : s.value;
		}

		// 文字数
		public int Length() {
			return value.Length;
		}

		public int length {
			get { return value.Length; }
		}

		// 中身の比較 (String でも C# の string でもよい)
		public bool equals(object obj) {
			// Ordinal comparison; two instances with the same text are equal.
			if (obj is String) {
				return value == ((String)obj).value;
			}
			if (obj is string) {
				return value == (string)obj;
			}
			return false;
		}

		public override bool Equals(object obj) {
			return equals(obj);
		}

		public override int GetHashCode() {
			// The hash is taken from the same text that equals compares, as Hashtable keys
			// require.
			return value.GetHashCode();
		}

		// 辞書順比較 (UTF-16 単位)。0 なら一致
		public int compareTo(String s) {
			// Ordinal comparison: the sign follows the first differing UTF-16 unit, so "B" sorts
			// before "a".
			return string.CompareOrdinal(value, s.value);
		}

		public bool startsWith(String prefix) {
			return value.StartsWith(prefix.value, StringComparison.Ordinal);
		}

		// Java と同じく begin から最後まで / begin から end の手前まで
		public String substring(int begin) {
			return new String(value.Substring(begin));
		}

		public String substring(int begin, int end) {
			// The end index is exclusive: substring(2, 5) of "abcdef" is "cde". The check reports
			// a reversed range against end.
			if (end < begin) throw new ArgumentOutOfRangeException("end");
			return new String(value.Substring(begin, end - begin));
		}

		// 全ての出現箇所を置換
		public String Replace(string oldValue, string newValue) {
			return new String(value.Replace(oldValue, newValue ?? string.Empty));
		}

		public override string ToString() {
			return value;
		}

		public static String operator +(String a, String b) {
			return new String(str(a) + str(b));
		}

		public static String operator +(String a, object b) {
			return new String(str(a) + str(b));
		}

		public static String operator +(object a, String b) {
			return new String(str(a) + str(b));
		}

		// Java の連結と同じく null は "null"
		private static string str(object o) {
			return (o == null) ? "null" : o.ToString();
		}
	}
}
