// Stand-in for the Unity engine, written for this project: a texture with pixels in memory; LoadImage keeps the file and reads a PNG's size from its header.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		internal byte[] m_imageBytes;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			this.format = format;
		}

		Color[] Pixels
		{
			get
			{
				if (m_pixels == null || m_pixels.Length != m_width * m_height)
					m_pixels = new Color[m_width * m_height];
				return m_pixels;
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height)
				Pixels[y * m_width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_width == 0 || m_height == 0)
				return Color.clear;
			x = wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(x, 0, m_width - 1) : ((x % m_width) + m_width) % m_width;
			y = wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(y, 0, m_height - 1) : ((y % m_height) + m_height) % m_height;
			return Pixels[y * m_width + x];
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_width * m_height)
				throw new ArgumentException("SetPixels: array size does not match the texture");
			m_pixels = (Color[])colors.Clone();
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		// Uploading to a graphics card: nothing to do without one.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		/// <summary>
		/// Only a PNG is accepted here: it reads the width and height from the header and leaves
		/// the pixels all clear. Unity decodes the image, JPG files too, into the texture's pixels.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24)
				return false;
			for (int i = 0; i < sig.Length; i++)
				if (data[i] != sig[i])
					return false;
			m_width = ReadInt(data, 16);
			m_height = ReadInt(data, 20);
			m_pixels = null;
			m_imageBytes = (byte[])data.Clone();
			return true;
		}

		static int ReadInt(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
	}
}
