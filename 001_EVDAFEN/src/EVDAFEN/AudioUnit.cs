using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// One sound that Audio plays: its clip, where it plays (a point or a transform it follows), its pitch,
	/// and its volume while it fades in or out. Nothing is heard here; the unit keeps what it would play.
	/// </summary>
	public class AudioUnit
	{
		private float _pitch = 1f;
		private Vector3 _position;
		private bool _stopped;
		private float _fadeFrom = 1f;
		private float _fadeTo = 1f;
		private float _fadeStart;
		private float _fadeTime;
		private bool _stopAfterFade;
		private Transform _following;
		private bool _follows;

		internal AudioUnit(string pId, AudioClip pClip, bool pLoop)
		{
			Id = pId;
			Clip = pClip;
			IsLooping = pLoop;
		}

		public float Pitch
		{
			get
			{
				return _pitch;
			}
			set
			{
				_pitch = value;
			}
		}

		public string Id { get; private set; }

		public AudioClip Clip { get; private set; }

		public bool IsLooping { get; private set; }

		public Transform Following
		{
			get { return _following; }
			internal set { _following = value; _follows = value != null; }
		}

		public Vector3 Position
		{
			get { return Following != null ? Following.position : _position; }
			internal set { _position = value; }
		}

		/// <summary>
		/// 0..1, following the running fade on real time (sounds are not slowed by the time scale).
		/// </summary>
		public float Volume
		{
			get
			{
				float t = _fadeTime > 0f ? (Time.realtimeSinceStartup - _fadeStart) / _fadeTime : 1f;
				return Mathf.Lerp(_fadeFrom, _fadeTo, t);
			}
		}

		/// <summary>
		/// False once stopped, faded out, or when the transform it followed is gone.
		/// </summary>
		public bool IsPlaying
		{
			get { return !_stopped && !(_stopAfterFade && Volume <= 0f) && !(_follows && _following == null); }
		}

		public void Stop()
		{
			_stopped = true;
		}

		internal void Fade(float pFrom, float pTo, float pTime, bool pStopAfterwards)
		{
			_fadeFrom = pFrom;
			_fadeTo = pTo;
			_fadeStart = Time.realtimeSinceStartup;
			_fadeTime = pTime;
			_stopAfterFade = pStopAfterwards;
		}
	}
}
