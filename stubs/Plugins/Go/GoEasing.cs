// Stand-in for GoKit's easing functions: Penner's curves for every EaseType, on a normalised time.
using System;

/// <summary>
/// Unlike GoKit's easing functions, which take elapsed time, start value, change and duration,
/// these take only the normalised time; Tween applies start and change itself.
/// </summary>
internal static class GoEasing
{
	private const float BackOvershoot = 1.70158f;
	private const float ElasticPeriod = 0.3f;

	/// <summary>
	/// Maps t in [0, 1] to the eased progress (0 at t = 0, 1 at t = 1; Back and Elastic overshoot).
	/// </summary>
	public static float Evaluate(EaseType pType, float t)
	{
		switch (pType)
		{
			case EaseType.SineIn: return 1f - (float)Math.Cos(t * Math.PI / 2.0);
			case EaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2.0);
			case EaseType.SineInOut: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case EaseType.QuadIn: return PowerIn(t, 2);
			case EaseType.QuadOut: return PowerOut(t, 2);
			case EaseType.QuadInOut: return PowerInOut(t, 2);
			case EaseType.CubicIn: return PowerIn(t, 3);
			case EaseType.CubicOut: return PowerOut(t, 3);
			case EaseType.CubicInOut: return PowerInOut(t, 3);
			case EaseType.QuartIn: return PowerIn(t, 4);
			case EaseType.QuartOut: return PowerOut(t, 4);
			case EaseType.QuartInOut: return PowerInOut(t, 4);
			case EaseType.QuintIn: return PowerIn(t, 5);
			case EaseType.QuintOut: return PowerOut(t, 5);
			case EaseType.QuintInOut: return PowerInOut(t, 5);
			case EaseType.ExpoIn: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
			case EaseType.ExpoOut: return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
			case EaseType.ExpoInOut:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return t < 0.5f
					? 0.5f * (float)Math.Pow(2.0, 10.0 * (2f * t - 1f))
					: 0.5f * (2f - (float)Math.Pow(2.0, -10.0 * (2f * t - 1f)));
			case EaseType.CircIn: return 1f - (float)Math.Sqrt(1f - t * t);
			case EaseType.CircOut: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.CircInOut:
				return t < 0.5f
					? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t))
					: 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
			case EaseType.ElasticIn: return ElasticIn(t, ElasticPeriod);
			case EaseType.ElasticOut: return 1f - ElasticIn(1f - t, ElasticPeriod);
			case EaseType.ElasticInOut:
				return t < 0.5f
					? 0.5f * ElasticIn(2f * t, ElasticPeriod * 1.5f)
					: 1f - 0.5f * ElasticIn(2f - 2f * t, ElasticPeriod * 1.5f);
			case EaseType.BackIn: return BackIn(t, BackOvershoot);
			case EaseType.BackOut: return 1f - BackIn(1f - t, BackOvershoot);
			case EaseType.BackInOut:
				return t < 0.5f
					? 0.5f * BackIn(2f * t, BackOvershoot * 1.525f)
					: 1f - 0.5f * BackIn(2f - 2f * t, BackOvershoot * 1.525f);
			case EaseType.BounceIn: return 1f - BounceOut(1f - t);
			case EaseType.BounceOut: return BounceOut(t);
			case EaseType.BounceInOut:
				return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f * BounceOut(2f * t - 1f) + 0.5f;
			default: return t;
		}
	}

	private static float PowerIn(float t, int pPower)
	{
		return (float)Math.Pow(t, pPower);
	}

	private static float PowerOut(float t, int pPower)
	{
		return 1f - (float)Math.Pow(1f - t, pPower);
	}

	private static float PowerInOut(float t, int pPower)
	{
		return t < 0.5f ? 0.5f * (float)Math.Pow(2f * t, pPower) : 1f - 0.5f * (float)Math.Pow(2f - 2f * t, pPower);
	}

	private static float ElasticIn(float t, float pPeriod)
	{
		if (t <= 0f || t >= 1f)
		{
			return t <= 0f ? 0f : 1f;
		}
		float s = pPeriod / 4f;
		t -= 1f;
		return -(float)(Math.Pow(2.0, 10.0 * t) * Math.Sin((t - s) * (2.0 * Math.PI) / pPeriod));
	}

	private static float BackIn(float t, float pOvershoot)
	{
		return t * t * ((pOvershoot + 1f) * t - pOvershoot);
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
