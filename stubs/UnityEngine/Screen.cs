// Stand-in for UnityEngine's Screen and SleepTimeout (size set by the host, default 1024x768).
namespace UnityEngine
{
	public static class Screen
	{
		private static int screenWidth = 1024;
		private static int screenHeight = 768;

		public static int width
		{
			get { return screenWidth; }
			set { screenWidth = value; }
		}

		public static int height
		{
			get { return screenHeight; }
			set { screenHeight = value; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
