// Part of the engine stand-in: the engine's random numbers, from a System.Random the host can seed.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static void InitState(int pSeed)
		{
			_random = new System.Random(pSeed);
		}

		public static float value { get { return (float)_random.NextDouble(); } }

		public static float Range(float pMin, float pMax)
		{
			return pMin + (pMax - pMin) * value;
		}

		// The maximum is exclusive; an empty range gives the minimum.
		public static int Range(int pMin, int pMax)
		{
			return pMax > pMin ? _random.Next(pMin, pMax) : pMin;
		}
	}
}
