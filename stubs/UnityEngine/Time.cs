// Stands in for Unity's Time: every frame is 1/30 s of game time, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		static double s_Time;
		static float s_Scale = 1f;

		public static float deltaTime => s_Scale / 30f;
		public static float time => (float)s_Time;
		public static int frameCount { get; private set; }
		// Game time too: the stand-in has no wall clock.
		public static float realtimeSinceStartup => (float)s_Time;

		public static float timeScale
		{
			get { return s_Scale; }
			set { s_Scale = value < 0f ? 0f : value; }
		}

		internal static double timeAsDouble => s_Time;

		internal static void Advance()
		{
			s_Time += s_Scale / 30.0;
			frameCount++;
		}

		internal static void Restart()
		{
			s_Time = 0;
			frameCount = 0;
			s_Scale = 1f;
		}
	}
}
