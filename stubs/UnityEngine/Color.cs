// Part of the engine stand-in: an RGBA colour with components in 0..1.
namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float pR, float pG, float pB, float pA)
		{
			r = pR;
			g = pG;
			b = pB;
			a = pA;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

		public static Color Lerp(Color pA, Color pB, float pT)
		{
			pT = Mathf.Clamp01(pT);
			return new Color(pA.r + (pB.r - pA.r) * pT, pA.g + (pB.g - pA.g) * pT, pA.b + (pB.b - pA.b) * pT, pA.a + (pB.a - pA.a) * pT);
		}
	}
}
