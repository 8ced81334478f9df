// Part of the engine stand-in: a particle system's settings and play state; its clock runs on game time, no particle is made.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private float _time;
		// Time.time when _time was last brought up to date.
		private float _syncedAt;
		private bool _playing;

		public ParticleSystem()
		{
			duration = 5f;
			emissionRate = 10f;
			enableEmission = true;
			playOnAwake = true;
		}

		public float duration { get; private set; }
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; }
		public bool playOnAwake { get; set; }
		public int particleCount { get { return 0; } }

		// Seconds since the system started; it stops playing when this reaches duration.
		public float time
		{
			get
			{
				Sync();
				return _time;
			}
			set
			{
				Sync();
				_time = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				Sync();
				return _playing;
			}
		}

		public void Play()
		{
			Sync();
			if (_playing)
				return;
			if (_time >= duration)
				_time = 0f;
			_playing = true;
		}

		public void Play(bool pWithChildren)
		{
			Play();
		}

		public void Stop()
		{
			Sync();
			_playing = false;
		}

		public void Stop(bool pWithChildren)
		{
			Stop();
		}

		public void Clear()
		{
		}

		public void Clear(bool pWithChildren)
		{
		}

		public int GetParticles(Particle[] pParticles)
		{
			return 0;
		}

		public void SetParticles(Particle[] pParticles, int pSize)
		{
		}

		private void Sync()
		{
			float now = Time.time;
			if (_playing)
			{
				_time += Mathf.Max(0f, now - _syncedAt);
				if (_time >= duration)
				{
					_time = duration;
					_playing = false;
				}
			}
			_syncedAt = now;
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
		}
	}
}
