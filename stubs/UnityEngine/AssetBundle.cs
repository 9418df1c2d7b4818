// Stand-in for the Unity engine, written for this project: a bundle of assets; here a bundle file is a zip archive whose entries become assets as in Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<Object> m_assets = new List<Object>();

		AssetBundle() { }

		/// <summary>
		/// This is the first zip entry that made an asset, whereas in Unity the main asset is
		/// chosen when the bundle is built.
		/// </summary>
		public Object mainAsset { get { return m_assets.Count > 0 ? m_assets[0] : null; } }

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.Name.Length == 0)
							continue;
						MemoryStream ms = new MemoryStream();
						using (Stream s = e.Open())
							s.CopyTo(ms);
						Object asset = Resources.MakeAsset(Path.GetFileNameWithoutExtension(e.Name), Path.GetExtension(e.Name), ms.ToArray());
						if (asset != null)
							bundle.m_assets.Add(asset);
					}
				return bundle;
			}
			catch (Exception e)
			{
				Debug.LogError("AssetBundle: the data is not an asset bundle (" + e.Message + ")");
				return null;
			}
		}

		public bool Contains(string name) { return Load(name) != null; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return m_assets.Find(a => a && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(a)); }
		public Object[] LoadAll() { return m_assets.FindAll(a => a).ToArray(); }
		public Object[] LoadAll(Type type) { return m_assets.FindAll(a => a && type.IsInstanceOfType(a)).ToArray(); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object a in m_assets)
					DestroyImmediate(a);
			m_assets.Clear();
			m_destroyed = true;
		}
	}
}
