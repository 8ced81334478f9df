using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Tweens one float from a start to an end value with an easing curve. The owner calls Update once a
	/// frame and reads Value; the tweener advances on game time, or on real time when timescale independent.
	/// </summary>
	public class ScalarTweener
	{
		public enum TimescaleMode
		{
			Normal = 0,
			TimescaleIndependent = 1
		}

		private readonly TimescaleMode _mode;
		private float _from;
		private float _to;
		private float _delay;
		private float _time;
		private EaseType _ease;
		private float _elapsed;
		private float _lastRealtime;

		public ScalarTweener(TimescaleMode pMode)
		{
			_mode = pMode;
		}

		public bool IsRunning { get; private set; }

		public float Value { get; private set; }

		public void Start(float pFrom, float pTo, float pTime, EaseType pEase)
		{
			Start(pFrom, pTo, 0f, pTime, pEase);
		}

		public void Start(float pFrom, float pTo, float pDelay, float pTime, EaseType pEase)
		{
			_from = pFrom;
			_to = pTo;
			_delay = pDelay;
			_time = pTime;
			_ease = pEase;
			_elapsed = 0f;
			_lastRealtime = Time.realtimeSinceStartup;
			Value = pFrom;
			IsRunning = true;
		}

		/// <summary>
		/// Stops the tween where it is; Value keeps its last value.
		/// </summary>
		public void Stop()
		{
			IsRunning = false;
		}

		public void Update()
		{
			if (!IsRunning)
			{
				return;
			}

			if (_mode == TimescaleMode.TimescaleIndependent)
			{
				float now = Time.realtimeSinceStartup;
				_elapsed += Mathf.Max(0f, now - _lastRealtime);
				_lastRealtime = now;
			}
			else
			{
				_elapsed += Time.deltaTime;
			}

			float t = _elapsed - _delay;
			if (t < 0f)
			{
				return;
			}
			if (t >= _time)
			{
				Value = _to;
				IsRunning = false;
				return;
			}
			Value = _from + (_to - _from) * GoEasing.Evaluate(_ease, t / _time);
		}
	}
}
