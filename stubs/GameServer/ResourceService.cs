// The stand-in's downloadable resources, blank placeholders made here: the index lists FL000001-3 (model, texture and sound
// tables in the client's format), the common bundles CM000001-2 and the model bundles (zip archives, which the engine
// stand-in reads as asset bundles), the files the lists name, and images under /content/. Over HTTP: GET /resource/list
// gives the login resource list, GET /resource/ID one resource, GET /content/PATH.png a placeholder image.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class ResourceService
	{
		/// <summary>What the login announces: the index lists and the common bundles.</summary>
		public static readonly string[] LOGIN_IDS = { "FL000001", "FL000002", "FL000003", "CM000001", "CM000002" };
		private static readonly Dictionary<string, byte[]> s_files = new Dictionary<string, byte[]>();

		static ResourceService()
		{
			string[] models = { "MD000001", "MD000002" }, textures = { "TX000001" }, sounds = { "SD000001", "SD000002", "SD000003" };
			foreach (string id in models)
				s_files[id] = bundle(id.ToLowerInvariant() + "_mtxt.txt");
			s_files["TX000001"] = png(8, 8);
			foreach (string id in sounds)
				s_files[id] = Encoding.ASCII.GetBytes("sound " + id);
			s_files["CM000001"] = bundle("cm000001_mtxt.txt", "cm000001_icon.png");
			s_files["CM000002"] = bundle("cm000002_mtxt.txt", "cm000002_face.png");
			s_files["FL000001"] = table(models, new[] { 1, 2 }, new[] { 0, 1 });
			s_files["FL000002"] = table(textures, new[] { 0 }, null);
			s_files["FL000003"] = table(sounds, new[] { 0, 0, 0 }, null);
		}

		/// <summary>Count, then each id (string8), its MD5 (int8 length and bytes) and its size (int32).</summary>
		public static byte[] loginResourceList()
		{
			WireWriter w = new WireWriter().writeInt32(LOGIN_IDS.Length);
			foreach (string id in LOGIN_IDS)
				w.writeString8(id).writeInt8(16).writeBytes(MD5.HashData(s_files[id])).writeInt32(s_files[id].Length);
			return w.toArray();
		}

		/// <summary>The body for a GET of path (status set to 200 OK), or an empty body with status left as it is.</summary>
		public static byte[] get(string path, ref string status)
		{
			path = Uri.UnescapeDataString(path);
			byte[] body = null;
			if (path == "/resource/list")
				body = loginResourceList();
			else if (path.StartsWith("/resource/"))
				s_files.TryGetValue(path.Substring(10), out body);
			else if (path.StartsWith("/content/") && path.EndsWith(".png"))
				body = png(16, 8);
			if (body == null)
				return new byte[0];
			status = "200 OK";
			return body;
		}

		// The index list format: count, then type, name, hash (with its length) and, for models, the navi count.
		private static byte[] table(string[] ids, int[] types, int[] navi)
		{
			WireWriter w = new WireWriter().writeInt32(ids.Length);
			for (int i = 0; i < ids.Length; i++)
			{
				w.writeInt32(types[i]).writeString8(ids[i]).writeInt8(16).writeBytes(MD5.HashData(s_files[ids[i]]));
				if (navi != null)
					w.writeInt8(navi[i]);
			}
			return w.toArray();
		}

		// A zip of the named entries, fixed dates so that the bytes (and the hash) stay the same: .png entries are images, others text.
		private static byte[] bundle(params string[] names)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string name in names)
				{
					ZipArchiveEntry e = zip.CreateEntry(name);
					e.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
					byte[] data = name.EndsWith(".png") ? png(8, 8) : Encoding.UTF8.GetBytes(name);
					using (Stream s = e.Open())
						s.Write(data, 0, data.Length);
				}
			return ms.ToArray();
		}

		// A blank (transparent) RGBA PNG.
		private static byte[] png(int w, int h)
		{
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(new byte[(w * 4 + 1) * h]);
			WireWriter o = new WireWriter().writeBytes(new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10 });
			chunk(o, "IHDR", new WireWriter().writeInt32(w).writeInt32(h).writeInt8(8).writeInt8(6).writeInt8(0).writeInt8(0).writeInt8(0).toArray());
			chunk(o, "IDAT", pixels.ToArray());
			chunk(o, "IEND", new byte[0]);
			return o.toArray();
		}

		private static void chunk(WireWriter o, string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			o.writeInt32(data.Length).writeBytes(body).writeInt32((int)~crc);
		}
	}
}
