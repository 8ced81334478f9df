// Part of the engine stand-in: a rotation quaternion; Euler angles in degrees, applied Z, then X, then Y as in the engine.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float pX, float pY, float pZ, float pW)
		{
			x = pX;
			y = pY;
			z = pZ;
			w = pW;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get
			{
				// Entries of the rotation matrix R = Ry * Rx * Rz, read back into angles.
				double qx = x, qy = y, qz = z, qw = w;
				double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
				if (n < 1E-12)
					return Vector3.zero;
				qx /= n; qy /= n; qz /= n; qw /= n;
				double sinX = Math.Clamp(-2.0 * (qy * qz - qw * qx), -1.0, 1.0);
				double ax = Math.Asin(sinX), ay, az;
				if (Math.Abs(sinX) < 0.999999)
				{
					ay = Math.Atan2(2.0 * (qx * qz + qw * qy), 1.0 - 2.0 * (qx * qx + qy * qy));
					az = Math.Atan2(2.0 * (qx * qy + qw * qz), 1.0 - 2.0 * (qx * qx + qz * qz));
				}
				else
				{
					// Gimbal lock: the Z turn folds into Y.
					ay = Math.Atan2(-2.0 * (qx * qz - qw * qy), 1.0 - 2.0 * (qy * qy + qz * qz));
					az = 0.0;
				}
				return new Vector3(ToDegrees360(ax), ToDegrees360(ay), ToDegrees360(az));
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion Euler(float pX, float pY, float pZ)
		{
			return AngleAxis(pY, Vector3.up) * AngleAxis(pX, Vector3.right) * AngleAxis(pZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 pEuler)
		{
			return Euler(pEuler.x, pEuler.y, pEuler.z);
		}

		public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
		{
			Vector3 axis = pAxis.normalized;
			if (axis == Vector3.zero)
				return identity;
			double half = pAngle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion pRotation)
		{
			float n = pRotation.x * pRotation.x + pRotation.y * pRotation.y + pRotation.z * pRotation.z + pRotation.w * pRotation.w;
			if (n < 1E-12f)
				return identity;
			return new Quaternion(-pRotation.x / n, -pRotation.y / n, -pRotation.z / n, pRotation.w / n);
		}

		public static Quaternion operator *(Quaternion pA, Quaternion pB)
		{
			return new Quaternion(
				pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
				pA.w * pB.y + pA.y * pB.w + pA.z * pB.x - pA.x * pB.z,
				pA.w * pB.z + pA.z * pB.w + pA.x * pB.y - pA.y * pB.x,
				pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);
		}

		public static Vector3 operator *(Quaternion pRotation, Vector3 pPoint)
		{
			// v' = v + 2w(q x v) + 2q x (q x v), with q the vector part.
			Vector3 q = new Vector3(pRotation.x, pRotation.y, pRotation.z);
			Vector3 t = Cross(q, pPoint) * 2f;
			return pPoint + t * pRotation.w + Cross(q, t);
		}

		private static Vector3 Cross(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.y * pB.z - pA.z * pB.y, pA.z * pB.x - pA.x * pB.z, pA.x * pB.y - pA.y * pB.x);
		}

		private static float ToDegrees360(double pRadians)
		{
			double degrees = pRadians * 180.0 / Math.PI % 360.0;
			if (degrees < 0.0)
				degrees += 360.0;
			float result = (float)degrees;
			return result >= 360f ? 0f : result;
		}
	}
}
