// Stand-in for the Unity engine, written for this project: direct texture drawing, recorded into EngineHost.DrawList with the texture's name.
namespace UnityEngine
{
	public static class Graphics
	{
		static void Record(Rect r, Texture t, Color c) { EngineHost.Record(new DrawCommand("image", t != null ? t.name : null, null, r, c)); }

		public static void DrawTexture(Rect screenRect, Texture texture) { DrawTexture(screenRect, texture, (Material)null); }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { Record(screenRect, texture, mat != null ? mat.color : Color.white); }

		/// <summary>
		/// Only the rect, texture name and colour are recorded; unlike Unity, sourceRect and the
		/// borders have no effect.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat = null)
		{
			Record(screenRect, texture, mat != null ? mat.color : Color.white);
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat = null)
		{
			Record(screenRect, texture, color);
		}
	}
}
