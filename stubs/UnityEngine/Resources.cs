// Stand-in for the Unity engine, written for this project: assets read from the game's Resources folder ($GAME_RESOURCES_DIR, ./src/Resources or <app>/Resources):
// text files, PNG images and prefabs (*.prefab, read by PrefabReader).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		// Loaded assets by file; a prefab's root stays inactive there and Instantiate makes active copies.
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".tsv", ".html", ".htm", ".yaml", ".fnt" };

		internal static string Root
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(env))
					return env;
				foreach (string dir in new[] { Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources"), Path.Combine(AppContext.BaseDirectory, "Resources") })
					if (Directory.Exists(dir))
						return dir;
				return null;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string root = Root;
			string file = root == null || string.IsNullOrEmpty(path) ? null : FindFile(root, path);
			if (file == null)
				return null;
			if (!s_cache.TryGetValue(file, out Object asset) || !asset)
			{
				asset = MakeAsset(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file));
				if (asset == null)
					return null;
				s_cache[file] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			foreach (string key in new List<string>(s_cache.Keys))
				if (!s_cache[key])
					s_cache.Remove(key);
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (KeyValuePair<string, Object> e in s_cache)
				if (ReferenceEquals(e.Value, asset))
				{
					s_cache.Remove(e.Key);
					break;
				}
		}

		internal static void ClearCache()
		{
			foreach (Object o in s_cache.Values)
				o.m_destroyed = true;
			s_cache.Clear();
		}

		// Text files become TextAssets, PNG files Texture2Ds, prefab files GameObjects; anything else is not an asset here.
		internal static Object MakeAsset(string name, string extension, byte[] bytes)
		{
			extension = extension.ToLowerInvariant();
			if (extension == ".prefab")
				return PrefabReader.Read(name, System.Text.Encoding.UTF8.GetString(bytes));
			if (Array.IndexOf(s_textExtensions, extension) >= 0)
				return new TextAsset(bytes) { name = name };
			if (extension == ".png")
			{
				Texture2D tex = new Texture2D(0, 0) { name = name };
				return tex.LoadImage(bytes) ? tex : null;
			}
			return null;
		}

		static bool IsAsset(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			return ext == ".png" || ext == ".prefab" || Array.IndexOf(s_textExtensions, ext) >= 0;
		}

		// Resolves a Unity resource path (no extension); names match exactly first, then ignoring case as Unity does.
		static string FindFile(string root, string path)
		{
			string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string dir = root;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Pick(Directory.GetDirectories(dir), parts[i], Path.GetFileName);
			if (dir == null || parts.Length == 0)
				return null;
			return Pick(Array.FindAll(Directory.GetFiles(dir), IsAsset), parts[parts.Length - 1], Path.GetFileNameWithoutExtension);
		}

		static string Pick(string[] entries, string name, Func<string, string> key)
		{
			Array.Sort(entries, StringComparer.Ordinal);
			string found = Array.Find(entries, e => key(e) == name);
			return found ?? Array.Find(entries, e => string.Equals(key(e), name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
