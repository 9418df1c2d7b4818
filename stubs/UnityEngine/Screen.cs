// Stand-in for the Unity engine, written for this project: the screen size (960x640 until SetResolution) and orientation.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static float dpi { get; internal set; }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static void SetResolution(int w, int h, bool fullscreen) { SetResolution(w, h, fullscreen, 0); }

		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate)
		{
			width = w;
			height = h;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(960, 640, false);
			dpi = 0f;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}
}
