// Part of the engine stand-in: float maths helpers.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = 3.1415927f;
		public const float Rad2Deg = 57.29578f;

		public static float Abs(float pF) { return Math.Abs(pF); }
		public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
		public static int Min(int pA, int pB) { return pA < pB ? pA : pB; }
		public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }
		public static int Max(int pA, int pB) { return pA > pB ? pA : pB; }

		public static float Clamp(float pValue, float pMin, float pMax)
		{
			return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
		}

		public static int Clamp(int pValue, int pMin, int pMax)
		{
			return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
		}

		public static float Clamp01(float pValue) { return Clamp(pValue, 0f, 1f); }

		public static float Lerp(float pFrom, float pTo, float pT) { return pFrom + (pTo - pFrom) * Clamp01(pT); }

		public static float Sin(float pF) { return MathF.Sin(pF); }
		public static float Cos(float pF) { return MathF.Cos(pF); }

		// Halves round to the even neighbour, as the engine's Round does.
		public static int RoundToInt(float pF) { return (int)MathF.Round(pF, MidpointRounding.ToEven); }
		public static int FloorToInt(float pF) { return (int)MathF.Floor(pF); }
		public static int CeilToInt(float pF) { return (int)MathF.Ceiling(pF); }
	}
}
