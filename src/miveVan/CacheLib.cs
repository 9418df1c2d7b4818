/*
 * Stores and reads resource bytes as files in one cache directory under the app's persistent data
 * path.
 */
namespace miveVan
{
	using System.IO;
	using UnityEngine;

	/// <summary>
	/// リソースの端末キャッシュ. Application.persistentDataPath/ResourceCache/リソースID に置く.
	/// </summary>
	public static class CacheLib
	{
		private static string getPath(string resourceId)
		{
			string dir = Path.Combine(Application.persistentDataPath, "ResourceCache");
			Directory.CreateDirectory(dir);
			// Only the last path segment of the id is used, so "a/x.bin" and "b/x.bin" share one
			// file; the directory is created on each call if missing.
			return Path.Combine(dir, Path.GetFileName(resourceId));
		}

		// overwrite が false なら、既にあるものは書き換えない
		public static void caching(byte[] data, string resourceId, bool overwrite)
		{
			string path = getPath(resourceId);
			if (overwrite || !File.Exists(path))
			{
				File.WriteAllBytes(path, data);
			}
		}

		// 無ければ null
		public static byte[] load(string resourceId)
		{
			string path = getPath(resourceId);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}
}
