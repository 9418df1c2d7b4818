// Stand-in for the Unity engine, written for this project: frame time, advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		static float s_delta, s_time, s_unscaledDelta, s_unscaledTime, s_realtime;
		static int s_frame;
		static float s_timeScale = 1f;

		public static float deltaTime { get { return s_delta; } }
		public static float time { get { return s_time; } }
		public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		/// <summary>
		/// This value moves only by the dt passed to Advance; Unity's follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_realtime; } }
		/// <summary>
		/// This value equals time here; Unity restarts it when a scene loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return s_time; } }
		public static int frameCount { get { return s_frame; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			s_frame++;
			s_unscaledDelta = dt;
			s_delta = dt * s_timeScale;
			s_time += s_delta;
			s_unscaledTime += dt;
			s_realtime += dt;
		}

		internal static void Reset()
		{
			s_delta = s_time = s_unscaledDelta = s_unscaledTime = s_realtime = 0f;
			s_frame = 0;
			s_timeScale = 1f;
		}
	}
}
