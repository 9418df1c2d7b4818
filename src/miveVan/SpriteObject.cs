/*
 * Holds size, rotation, tint, kind and source position in a texture for one sprite placed by its
 * center.
 */
using UnityEngine;

namespace miveVan
{
	/// <summary>
	/// 画像 (または塗りつぶし・線) 1 枚. 位置は画像の中心、w, h は拡大前の大きさ.
	/// </summary>
	public class SpriteObject : LayoutObject
	{
		public const int KIND_IMAGE = 0;
		public const int KIND_FILL = 1;
		public const int KIND_LINE = 2;

		public int w;
		public int h;
		public float rotate;
		public float col_r = 1f;
		public float col_g = 1f;
		public float col_b = 1f;
		public bool fastDraw = true;
		// 画像の貼ってあるテクスチャ (GuiImage のアトラスまたは読み込んだ画像)
		public Texture renderer;
		/// <summary>
		/// Top-left of the source area in the texture, set by setUV.
		/// </summary>
		internal int m_u;
		internal int m_v;
		internal int m_kind;
		internal Color m_color = Color.white;	// 塗り・線の色
		internal float m_x2, m_y2;				// 線の終点 (x, y からの相対)

		public SpriteObject()
		{
		}

		public SpriteObject(string name) : base(name)
		{
		}

		// テクスチャ内の左上
		public void setUV(int u, int v)
		{
			m_u = u;
			m_v = v;
		}

		public void setWH(int w, int h)
		{
			this.w = w;
			this.h = h;
		}

		public void setColor(float r, float g, float b)
		{
			col_r = r;
			col_g = g;
			col_b = b;
		}

		// drawLib.Graphics.getColorOfRGB の値
		public void setColor(int rgb)
		{
			// Splits 0xRRGGBB into 0..1 channels: 0xFF8000 gives (1, 0.502, 0), and -1 gives white
			// because all its bytes are 0xff.
			setColor(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f);
		}
	}
}
