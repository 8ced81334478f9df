// Part of the engine stand-in: a 2D vector with the engine's arithmetic.
namespace UnityEngine
{
	/// <summary>
	/// No == operator is defined here, unlike Unity's Vector2, which compares with a small
	/// tolerance.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float pX, float pY)
		{
			x = pX;
			y = pY;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }

		public static Vector2 operator +(Vector2 pA, Vector2 pB) { return new Vector2(pA.x + pB.x, pA.y + pB.y); }
		public static Vector2 operator -(Vector2 pA, Vector2 pB) { return new Vector2(pA.x - pB.x, pA.y - pB.y); }
		public static Vector2 operator *(Vector2 pA, float pD) { return new Vector2(pA.x * pD, pA.y * pD); }
		public static Vector2 operator /(Vector2 pA, float pD) { return new Vector2(pA.x / pD, pA.y / pD); }

		public static implicit operator Vector2(Vector3 pV) { return new Vector2(pV.x, pV.y); }
		public static implicit operator Vector3(Vector2 pV) { return new Vector3(pV.x, pV.y, 0f); }
	}
}
