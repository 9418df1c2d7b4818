/*
 * Wraps downloaded bytes and builds an AssetBundle or a texture from them on first access, chosen
 * by a four-byte header check. Users register by name through incRefCounter; when the last name is
 * removed the built objects are freed, while the bytes stay so a later access builds them again.
 */
namespace miveVan
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 取ったリソース. 中身が zip なら AssetBundle, PNG ならテクスチャとして最初に使う時に読む.
	/// 参照が全て外れたら AssetBundle とテクスチャを捨てる.
	/// </summary>
	public class DownloadResourceInfo : IDownloadResource
	{
		private wrap.String m_id;
		private byte[] m_data;
		private AssetBundle m_assetBundle;
		private Texture2D m_texture;
		/// <summary>
		/// Names may repeat; each incRefCounter adds one entry and each decRefCounter removes one.
		/// </summary>
		private List<string> m_refNameList = new List<string>();

		public DownloadResourceInfo(wrap.String id, byte[] data)
		{
			m_id = id;
			m_data = data;
		}

		public wrap.String downloadID { get { return m_id; } }
		public byte[] getbyte { get { return m_data; } }
		public bool isAssetBundle { get { return startsWith(0x50, 0x4B, 3, 4); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_assetBundle == null && isAssetBundle)
				{
					m_assetBundle = AssetBundle.CreateFromMemoryImmediate(m_data);
				}
				return m_assetBundle;
			}
		}

		public Texture texture
		{
			get
			{
				// Bytes with another header leave this null on every access.
				if (m_texture == null && startsWith(0x89, 0x50, 0x4E, 0x47))
				{
					m_texture = new Texture2D(0, 0);
					m_texture.name = m_id;
					m_texture.LoadImage(m_data);
				}
				return m_texture;
			}
		}

		private bool startsWith(params int[] head)
		{
			for (int i = 0; i < head.Length; i++)
			{
				// Data shorter than the header never matches.
				if (m_data.Length <= i || m_data[i] != head[i]) return false;
			}
			return true;
		}

		public int refCounter { get { return m_refNameList.Count; } }

		public void incRefCounter(string refName)
		{
			m_refNameList.Add(refName);
		}

		public void decRefCounter(string refName)
		{
			// An unknown name is logged and changes nothing.
			if (!m_refNameList.Remove(refName))
			{
				wl3d.Utilwl3d.log(4, "DownloadResourceInfo.decRefCounter: not found refName=" + refName + " id=" + m_id);
				return;
			}
			if (m_refNameList.Count > 0) return;
			if (m_assetBundle != null) m_assetBundle.Unload(true);
			if (m_texture != null) Object.Destroy(m_texture);
			m_assetBundle = null;
			m_texture = null;
		}
	}
}
