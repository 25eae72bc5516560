// Stand-in for UnityEngine.Time: frame times advanced by Engine.Frame (scaled by timeScale), and real time since startup.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch s_Clock = Stopwatch.StartNew();

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float unscaledDelta)
		{
			frameCount++;
			unscaledDeltaTime = unscaledDelta;
			// There is no cap here; Unity limits the step to Time.maximumDeltaTime.
			deltaTime = unscaledDelta * timeScale;
			unscaledTime += unscaledDelta;
			time += deltaTime;
		}

		internal static void Reset()
		{
			s_Clock = Stopwatch.StartNew();
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
