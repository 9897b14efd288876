// Stand-in for the Unity engine: Time, advanced only by the frame loop's own clock (never the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 60f;
		internal static double s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
		internal static bool s_InFixed;
		static float s_DeltaTime, s_UnscaledDeltaTime;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;
		static int s_FrameCount;

		internal static void BeginFrame()
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = FrameStep;
			s_DeltaTime = FrameStep * s_TimeScale;
			s_UnscaledTime += s_UnscaledDeltaTime;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixed = false;
		}

		// Inside FixedUpdate, time and deltaTime are the fixed step's, as in Unity.
		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }

		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		/// <summary>
		/// This stub's value moves only in whole frame steps and holds still within a frame, while
		/// Unity's reads the real clock and keeps changing during a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }

		public static int frameCount { get { return s_FrameCount; } }
	}
}
