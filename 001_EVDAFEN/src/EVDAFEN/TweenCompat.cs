using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Bridges iTween-era settings to Go tweens: iTween ease names to EaseType, and iTween's punches.
	/// </summary>
	public static class TweenCompat
	{
		private const float PunchOutShare = 0.25f;

		// The running punch of each punched transform (scale and position apart) and the value it returns to,
		// so that a new punch on a punched transform returns to the same value instead of the punched one.
		private static readonly Dictionary<Transform, Punch> _scalePunches = new Dictionary<Transform, Punch>();
		private static readonly Dictionary<Transform, Punch> _positionPunches = new Dictionary<Transform, Punch>();

		private class Punch
		{
			public Vector3 RestValue;
			public Tween Tween;
		}

		public static EaseType ConvertEaseType(iTween.EaseType pEase)
		{
			switch (pEase)
			{
				case iTween.EaseType.easeInQuad: return EaseType.QuadIn;
				case iTween.EaseType.easeOutQuad: return EaseType.QuadOut;
				case iTween.EaseType.easeInOutQuad: return EaseType.QuadInOut;
				case iTween.EaseType.easeInCubic: return EaseType.CubicIn;
				case iTween.EaseType.easeOutCubic: return EaseType.CubicOut;
				case iTween.EaseType.easeInOutCubic: return EaseType.CubicInOut;
				case iTween.EaseType.easeInQuart: return EaseType.QuartIn;
				case iTween.EaseType.easeOutQuart: return EaseType.QuartOut;
				case iTween.EaseType.easeInOutQuart: return EaseType.QuartInOut;
				case iTween.EaseType.easeInQuint: return EaseType.QuintIn;
				case iTween.EaseType.easeOutQuint: return EaseType.QuintOut;
				case iTween.EaseType.easeInOutQuint: return EaseType.QuintInOut;
				case iTween.EaseType.easeInSine: return EaseType.SineIn;
				case iTween.EaseType.easeOutSine: return EaseType.SineOut;
				case iTween.EaseType.easeInOutSine: return EaseType.SineInOut;
				case iTween.EaseType.easeInExpo: return EaseType.ExpoIn;
				case iTween.EaseType.easeOutExpo: return EaseType.ExpoOut;
				case iTween.EaseType.easeInOutExpo: return EaseType.ExpoInOut;
				case iTween.EaseType.easeInCirc: return EaseType.CircIn;
				case iTween.EaseType.easeOutCirc: return EaseType.CircOut;
				case iTween.EaseType.easeInOutCirc: return EaseType.CircInOut;
				case iTween.EaseType.easeInBounce: return EaseType.BounceIn;
				case iTween.EaseType.easeOutBounce: return EaseType.BounceOut;
				case iTween.EaseType.easeInOutBounce: return EaseType.BounceInOut;
				case iTween.EaseType.easeInBack: return EaseType.BackIn;
				case iTween.EaseType.easeOutBack: return EaseType.BackOut;
				case iTween.EaseType.easeInOutBack: return EaseType.BackInOut;
				case iTween.EaseType.easeInElastic: return EaseType.ElasticIn;
				case iTween.EaseType.easeOutElastic: return EaseType.ElasticOut;
				case iTween.EaseType.easeInOutElastic: return EaseType.ElasticInOut;
				// Go has no spring or punch curve: spring overshoots and settles like BackOut, punch shakes like ElasticOut.
				case iTween.EaseType.spring: return EaseType.BackOut;
				case iTween.EaseType.punch: return EaseType.ElasticOut;
				default: return EaseType.Linear;
			}
		}

		/// <summary>
		/// Scales the target up by pAmount and lets it spring back to its scale within pTime.
		/// </summary>
		public static void PunchScale(Transform pTarget, Vector3 pAmount, float pTime)
		{
			StartPunch(_scalePunches, pTarget, pTarget.localScale, pAmount, pTime, true);
		}

		/// <summary>
		/// Moves the target by pAmount (local space) and lets it spring back to its place within pTime.
		/// </summary>
		public static void PunchPosition(Transform pTarget, Vector3 pAmount, float pTime)
		{
			StartPunch(_positionPunches, pTarget, pTarget.localPosition, pAmount, pTime, false);
		}

		private static void StartPunch(Dictionary<Transform, Punch> pPunches, Transform pTarget, Vector3 pCurrentValue, Vector3 pAmount, float pTime, bool pIsScale)
		{
			Punch punch;
			if (pPunches.TryGetValue(pTarget, out punch) && !punch.Tween.IsDone)
			{
				punch.Tween.IsDone = true;
			}
			else
			{
				punch = new Punch { RestValue = pCurrentValue };
				pPunches[pTarget] = punch;
			}

			TweenConfig back = MakeConfig(punch.RestValue, EaseType.ElasticOut, pIsScale);
			back.onComplete(pTween => pPunches.Remove(pTarget));
			TweenConfig outward = MakeConfig(punch.RestValue + pAmount, EaseType.QuadOut, pIsScale);
			outward.onComplete(pTween => punch.Tween = Go.to(pTarget, pTime * (1f - PunchOutShare), back));
			punch.Tween = Go.to(pTarget, pTime * PunchOutShare, outward);
		}

		private static TweenConfig MakeConfig(Vector3 pEndValue, EaseType pEase, bool pIsScale)
		{
			TweenConfig config = new TweenConfig();
			config.easeType = pEase;
			config.propertyUpdateType = UpdateType.TimeScaleIndependentUpdate;
			return pIsScale ? config.scale(pEndValue) : config.localPosition(pEndValue);
		}
	}
}
