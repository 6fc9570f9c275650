// Stands in for Unity's Screen (an 800x480 phone screen in landscape) and SleepTimeout.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 800;
		public static int height => 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
