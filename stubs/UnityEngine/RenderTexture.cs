// Stand-in for the Unity engine, written for this project: a texture that a camera renders into.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		bool m_created;

		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
			this.format = format;
		}

		public bool Create()
		{
			m_created = true;
			return true;
		}

		public void Release() { m_created = false; }
		public bool IsCreated() { return m_created; }
	}
}
