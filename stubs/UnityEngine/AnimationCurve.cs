// Part of the engine stand-in: a curve of keys, evaluated by linear interpolation (tangents are not kept).
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		// Sorted by time.
		public Keyframe[] keys;

		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public AnimationCurve(params Keyframe[] pKeys)
		{
			keys = pKeys ?? new Keyframe[0];
		}

		// Before the first key and after the last key the curve holds that key's value.
		public float Evaluate(float pTime)
		{
			if (keys == null || keys.Length == 0)
				return 0f;
			if (pTime <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (pTime <= keys[i].time)
				{
					Keyframe from = keys[i - 1];
					Keyframe to = keys[i];
					float span = to.time - from.time;
					return span > 0f ? from.value + (to.value - from.value) * (pTime - from.time) / span : to.value;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
