/*
 * Wraps one texture from Unity Resources in a wrap.Image. When Resources has no such texture, a
 * blank texture the size of the virtual screen takes its place, named with the given path.
 */
using UnityEngine;

namespace drawLib
{
	/// <summary>
	/// Resources から読んだ 1 枚の画像. 無い画像は仮想画面の大きさの空の画像 (名前はパス) になる.
	/// </summary>
	public class ImageHolder
	{
		private wrap.Image m_image;

		public bool loadImage(wrap.String path)
		{
			string p = (path == null) ? string.Empty : path.ToString();
			if (p.Length == 0) return false;
			int dot = p.LastIndexOf('.');
			// The extension is removed only when the last dot comes after the last slash. For
			// example, "ui/a.png" loads "ui/a", but "ui.v/a" is loaded unchanged.
			Texture2D tex = Resources.Load<Texture2D>((dot > p.LastIndexOf('/')) ? p.Substring(0, dot) : p);
			if (tex == null) {
				tex = new Texture2D(miveVan.LayoutObject.VirtualScrWidth, miveVan.LayoutObject.VirtualScrHeight);
			}
			tex.name = p;
			m_image = new wrap.Image(tex);
			return true;
		}

		public bool isLoaded()
		{
			return m_image != null;
		}

		public wrap.Image getImage()
		{
			return m_image;
		}

		public void dispose()
		{
			m_image = null;
		}

		internal static Texture textureOf(wrap.Image img)
		{
			return (img == null) ? null : img.texture;
		}
	}
}
