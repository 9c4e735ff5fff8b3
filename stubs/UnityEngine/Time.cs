// Stand-in for the Unity engine's Time (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Advanced only by EngineLoop.Frame.
	public static class Time
	{
		static float scale = 1f;
		// Kept in double so that waits add up without drift.
		internal static double timeD;
		internal static double realtimeD;

		public static float deltaTime { get; internal set; }

		public static float realtimeSinceStartup
		{
			get { return (float)realtimeD; }
		}

		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			scale = 1f;
			timeD = 0;
			realtimeD = 0;
			deltaTime = 0f;
			frameCount = 0;
		}
	}
}
