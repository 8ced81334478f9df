// Part of the engine stand-in: a 3D vector with the engine's arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Only part of Unity's Vector3 exists here. There is no Dot, Cross, Distance, sqrMagnitude,
	/// indexer or Normalize method. Of the unit directions, only up, right and forward exist, not
	/// down, left or back, so code that uses the others will not compile against this stub.
	/// </summary>
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float pX, float pY, float pZ)
		{
			x = pX;
			y = pY;
			z = pZ;
		}

		public Vector3(float pX, float pY) : this(pX, pY, 0f)
		{
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1E-05f ? this / length : zero;
			}
		}

		public static Vector3 Lerp(Vector3 pFrom, Vector3 pTo, float pT)
		{
			pT = Mathf.Clamp01(pT);
			return new Vector3(pFrom.x + (pTo.x - pFrom.x) * pT, pFrom.y + (pTo.y - pFrom.y) * pT, pFrom.z + (pTo.z - pFrom.z) * pT);
		}

		public static Vector3 Scale(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z);
		}

		public static Vector3 operator +(Vector3 pA, Vector3 pB) { return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z); }
		public static Vector3 operator -(Vector3 pA, Vector3 pB) { return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z); }
		public static Vector3 operator -(Vector3 pA) { return new Vector3(-pA.x, -pA.y, -pA.z); }
		public static Vector3 operator *(Vector3 pA, float pD) { return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD); }
		public static Vector3 operator *(float pD, Vector3 pA) { return pA * pD; }
		public static Vector3 operator /(Vector3 pA, float pD) { return new Vector3(pA.x / pD, pA.y / pD, pA.z / pD); }

		// As in the engine, == tolerates a tiny difference; Equals is exact.
		public static bool operator ==(Vector3 pA, Vector3 pB)
		{
			Vector3 d = pA - pB;
			return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 pA, Vector3 pB) { return !(pA == pB); }

		public override bool Equals(object pOther)
		{
			return pOther is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
