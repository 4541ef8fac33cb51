// Stand-in for UnityEngine.Time (engine): the frame clock, advanced by Host.Frame.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static float fixedTime;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = fixedTime = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
		}
	}
}
