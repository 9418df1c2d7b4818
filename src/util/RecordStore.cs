/*
 * Stores named values in Unity PlayerPrefs under a "record." prefix, all as strings: bytes as
 * Base64, int arrays as comma lists, a JSON list XOR-mixed with a key, and a two-part popup
 * record. Every write and delete calls PlayerPrefs.Save at once. Loaders return null for a missing
 * entry or text that fails to parse.
 */
namespace util
{
	using System;
	using System.Linq;
	using System.Text;
	using UnityEngine;
	using String = wrap.String;

	/// <summary>
	/// 端末の保存領域 (PlayerPrefs). 名前ごとに文字列で持つ. バイト列は Base64 にする.
	/// </summary>
	public static class RecordStore
	{
		private const string PREFIX = "record.";
		private const string POPUP_INFO = "popup_info";

		public static void saveString(string id, string text)
		{
			PlayerPrefs.SetString(PREFIX + id, text);
			PlayerPrefs.Save();
		}

		/// <summary>無ければ null.</summary>
		public static string loadString(string id)
		{
			return PlayerPrefs.HasKey(PREFIX + id) ? PlayerPrefs.GetString(PREFIX + id) : null;
		}

		public static void delete(string id)
		{
			PlayerPrefs.DeleteKey(PREFIX + id);
			PlayerPrefs.Save();
		}

		public static void saveBytes(string id, byte[] data)
		{
			saveString(id, Convert.ToBase64String(data));
		}

		public static byte[] loadBytes(string id)
		{
			string text = loadString(id);
			try
			{
				// Invalid Base64 gives null instead of an exception.
				return text == null ? null : Convert.FromBase64String(text);
			}
			catch (FormatException)
			{
				return null;
			}
		}

		/// <summary>鍵の文字コードと XOR する. 同じ鍵でもう一度かけると元に戻る.</summary>
		private static byte[] scramble(byte[] data, string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key);
			// XORs data in place; an empty key leaves it unchanged. With key "ab", bytes 0, 2, 4
			// take 'a' and bytes 1, 3, 5 take 'b'.
			for (int i = 0; k.Length > 0 && i < data.Length; i++)
			{
				data[i] ^= k[i % k.Length];
			}
			return data;
		}

		/// <summary>JSON を鍵で混ぜて保存する. 鍵は読み戻し用に先頭に置く ("鍵:Base64").</summary>
		public static void saveCommonResIdList(string saveId, string json, string scrambleKey)
		{
			// The key is stored before the data so load can undo the mix. Load splits at the first
			// ':', so the key must not contain one.
			saveString(saveId, scrambleKey + ":" + Convert.ToBase64String(scramble(Encoding.UTF8.GetBytes(json), scrambleKey)));
		}

		public static string loadCommonResIdList(string saveId)
		{
			string text = loadString(saveId);
			int colon = text == null ? -1 : text.IndexOf(':');
			if (colon < 0)
			{
				return null;
			}
			try
			{
				return Encoding.UTF8.GetString(scramble(Convert.FromBase64String(text.Substring(colon + 1)), text.Substring(0, colon)));
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static void deleteCommonResIdList(string saveId)
		{
			delete(saveId);
		}

		public static void saveIntBuffer(string name, int[] data)
		{
			saveString(name, string.Join(",", data));
		}

		/// <summary>無いか壊れていれば null.</summary>
		public static int[] loadIntBuffer(string name)
		{
			string text = loadString(name);
			try
			{
				// "" gives an empty array and "1,2,3" gives {1, 2, 3}; a non-number part gives
				// null through the catch.
				return text == null ? null : text.Length == 0 ? new int[0] : text.Split(',').Select(int.Parse).ToArray();
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static void deleteIntBuffer(string name)
		{
			delete(name);
		}

		/// <summary>{ 日時, 版 }. 保存が無ければ null.</summary>
		public static String[] loadPopupInfo()
		{
			string text = loadString(POPUP_INFO);
			int sep = text == null ? -1 : text.IndexOf('\n');
			// Splits at the first newline into { date, version }; text without a newline gives
			// null.
			return sep < 0 ? null : new String[] { new String(text.Substring(0, sep)), new String(text.Substring(sep + 1)) };
		}

		public static void savePopupInfo(String date, String version)
		{
			// The date must not contain a newline, since load splits at the first one.
			saveString(POPUP_INFO, date + "\n" + version);
		}
	}
}
