// Stand-in for the Unity engine, written for this project: the base of every texture (size and sampling settings).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual int height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		public int anisoLevel { get; set; } = 1;
	}
}
