// Part of the engine stand-in: one key of an AnimationCurve.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float pTime, float pValue)
		{
			time = pTime;
			value = pValue;
		}
	}
}
