// Part of the stand-in for the Unity engine (stubs/UnityEngine): Time. Game time advances a fixed 1/30 s at
// the end of each frame run by EngineHost.Frame (time, fixedTime, deltaTime, fixedDeltaTime, frameCount);
// realtimeSinceStartup is the wall clock since the start (or since EngineHost.Reset).
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Time
	{
		private const float c_Step = 1f / 30f;

		internal static double s_Time;
		internal static int s_FrameCount;
		private static Stopwatch s_Clock = Stopwatch.StartNew();

		private Time()
		{
		}

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return c_Step; } }
		public static float fixedDeltaTime { get { return c_Step; } }
		public static float fixedTime { get { return (float)s_Time; } }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance(float _Step)
		{
			s_Time += _Step;
			s_FrameCount++;
		}

		internal static void ResetState()
		{
			s_Time = 0;
			s_FrameCount = 0;
			s_Clock = Stopwatch.StartNew();
		}
	}
}
