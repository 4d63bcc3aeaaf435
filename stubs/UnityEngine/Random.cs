// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Rng = new System.Random();

		// Inclusive of both 0 and 1, as in Unity.
		public static float value
		{
			get { return s_Rng.Next(0, 0x1000001) / (float)0x1000000; }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max is exclusive; returns min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return s_Rng.Next(min, max);
		}
	}
}
