// Stand-in for Unity's Random: one seedable generator (seed 0 at start, so runs repeat).
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		public static float value { get { return (float)s_Rng.Next(0x1000001) / 0x1000000; } }

		public static int Range(int min, int max)
		{
			return min < max ? s_Rng.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
