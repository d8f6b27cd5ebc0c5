// Stand-in for Unity's Time: a fixed step of 1/30 s a frame (so runs repeat exactly), scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		const float Step = 1f / 30f;

		public static float timeScale = 1f;
		static float unscaledTime;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		public static float deltaTime
		{
			get { return Step * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return Step; }
		}

		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += Step;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = unscaledTime = 0f;
			timeScale = 1f;
		}
	}
}
