// Stands in for Unity's Time: every frame is 1/30 s of game time, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		static double s_Time;

		public static float deltaTime => 1f / 30f;
		public static float time => (float)s_Time;
		public static int frameCount { get; private set; }

		internal static double timeAsDouble => s_Time;

		internal static void Advance()
		{
			s_Time += 1.0 / 30.0;
			frameCount++;
		}

		internal static void Restart()
		{
			s_Time = 0;
			frameCount = 0;
		}
	}
}
