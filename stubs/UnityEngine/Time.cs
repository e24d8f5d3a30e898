// Stand-in for UnityEngine.Time (Unity engine): a simulated clock advanced by EngineHost.Step, 1/30 s a frame, timeScale honoured.
namespace UnityEngine
{
	public static class Time
	{
		static double s_Time, s_UnscaledTime, s_FixedTime;
		static float s_DeltaTime = EngineHost.FrameTime;
		static bool s_InFixedStep;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		// FixedUpdate の中では fixedDeltaTime（Unity と同じ）
		public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
		public static float unscaledDeltaTime => EngineHost.FrameTime;
		/// <summary>
		/// Always the scaled frame clock, even inside FixedUpdate, where Unity returns fixedTime
		/// instead.
		/// </summary>
		public static float time => (float)s_Time;
		public static double timeAsDouble => s_Time;
		public static float unscaledTime => (float)s_UnscaledTime;
		public static double unscaledTimeAsDouble => s_UnscaledTime;
		// 実時間ではなくシミュレーションの時計（眠らずに回すため）
		public static float realtimeSinceStartup => (float)s_UnscaledTime;

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			s_DeltaTime = EngineHost.FrameTime;
			s_InFixedStep = false;
			frameCount = 0;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			s_DeltaTime = EngineHost.FrameTime * timeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += EngineHost.FrameTime;
		}

		// FixedUpdate をもう一回回す時刻なら進めて true
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + EngineHost.Epsilon)
			{
				s_InFixedStep = false;
				return false;
			}
			s_FixedTime += fixedDeltaTime;
			s_InFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps() => s_InFixedStep = false;
	}
}
