// Stands in for Unity's Random: float ranges include both ends, int ranges exclude the upper bound.
// It starts from the same seed on every run (and after PlayerLoop.Reset), so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		const int StartSeed = 12345;
		static System.Random s_Random = new System.Random(StartSeed);

		public static float value => (float)(s_Random.Next(1 << 24) / (double)((1 << 24) - 1));
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min < max ? s_Random.Next(min, max) : min;

		internal static void Restart()
		{
			s_Random = new System.Random(StartSeed);
		}
	}
}
