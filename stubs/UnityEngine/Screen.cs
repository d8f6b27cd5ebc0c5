// Stand-in for Unity's Screen (a portrait phone screen by default; the host may set another size) and SleepTimeout.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static float dpi = 326f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static ScreenOrientation orientation
		{
			get { return width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}
}
