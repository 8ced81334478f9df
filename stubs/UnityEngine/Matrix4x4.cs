// Part of the engine stand-in: a 4x4 float matrix (mRC = row R, column C), column vectors as in the engine.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		// Translation * rotation * scale.
		public static Matrix4x4 TRS(Vector3 pPos, Quaternion pQ, Vector3 pS)
		{
			Vector3 c0 = pQ * new Vector3(pS.x, 0f, 0f);
			Vector3 c1 = pQ * new Vector3(0f, pS.y, 0f);
			Vector3 c2 = pQ * new Vector3(0f, 0f, pS.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = c0.x; m.m01 = c1.x; m.m02 = c2.x; m.m03 = pPos.x;
			m.m10 = c0.y; m.m11 = c1.y; m.m12 = c2.y; m.m13 = pPos.y;
			m.m20 = c0.z; m.m21 = c1.z; m.m22 = c2.z; m.m23 = pPos.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 pA, Matrix4x4 pB)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = pA.m00 * pB.m00 + pA.m01 * pB.m10 + pA.m02 * pB.m20 + pA.m03 * pB.m30;
			m.m01 = pA.m00 * pB.m01 + pA.m01 * pB.m11 + pA.m02 * pB.m21 + pA.m03 * pB.m31;
			m.m02 = pA.m00 * pB.m02 + pA.m01 * pB.m12 + pA.m02 * pB.m22 + pA.m03 * pB.m32;
			m.m03 = pA.m00 * pB.m03 + pA.m01 * pB.m13 + pA.m02 * pB.m23 + pA.m03 * pB.m33;
			m.m10 = pA.m10 * pB.m00 + pA.m11 * pB.m10 + pA.m12 * pB.m20 + pA.m13 * pB.m30;
			m.m11 = pA.m10 * pB.m01 + pA.m11 * pB.m11 + pA.m12 * pB.m21 + pA.m13 * pB.m31;
			m.m12 = pA.m10 * pB.m02 + pA.m11 * pB.m12 + pA.m12 * pB.m22 + pA.m13 * pB.m32;
			m.m13 = pA.m10 * pB.m03 + pA.m11 * pB.m13 + pA.m12 * pB.m23 + pA.m13 * pB.m33;
			m.m20 = pA.m20 * pB.m00 + pA.m21 * pB.m10 + pA.m22 * pB.m20 + pA.m23 * pB.m30;
			m.m21 = pA.m20 * pB.m01 + pA.m21 * pB.m11 + pA.m22 * pB.m21 + pA.m23 * pB.m31;
			m.m22 = pA.m20 * pB.m02 + pA.m21 * pB.m12 + pA.m22 * pB.m22 + pA.m23 * pB.m32;
			m.m23 = pA.m20 * pB.m03 + pA.m21 * pB.m13 + pA.m22 * pB.m23 + pA.m23 * pB.m33;
			m.m30 = pA.m30 * pB.m00 + pA.m31 * pB.m10 + pA.m32 * pB.m20 + pA.m33 * pB.m30;
			m.m31 = pA.m30 * pB.m01 + pA.m31 * pB.m11 + pA.m32 * pB.m21 + pA.m33 * pB.m31;
			m.m32 = pA.m30 * pB.m02 + pA.m31 * pB.m12 + pA.m32 * pB.m22 + pA.m33 * pB.m32;
			m.m33 = pA.m30 * pB.m03 + pA.m31 * pB.m13 + pA.m32 * pB.m23 + pA.m33 * pB.m33;
			return m;
		}
	}
}
