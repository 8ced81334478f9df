using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Plays sound effects and music. Sounds started under an id can be found, stopped or faded by that id;
	/// starting another sound under the same id replaces it. The two mute settings are kept in persistent
	/// storage; a muted sound is not started (null is returned).
	/// </summary>
	public static class Audio
	{
		private const string MusicId = "_music_";
		private const string MuteSoundKey = "audio.muteSoundEffects";
		private const string MuteMusicKey = "audio.muteMusic";

		private static readonly Dictionary<string, AudioUnit> _units = new Dictionary<string, AudioUnit>();
		// Picks among random clips without touching the game's random sequence.
		private static readonly System.Random _random = new System.Random();

		public static bool IsMusicMuted
		{
			get { return uFuga.Storage.persistent.GetBool(MuteMusicKey); }
			set
			{
				SetSetting(MuteMusicKey, value);
				if (value)
				{
					Stop(MusicId);
				}
			}
		}

		public static bool IsSoundEffectsMuted
		{
			get { return uFuga.Storage.persistent.GetBool(MuteSoundKey); }
			set
			{
				SetSetting(MuteSoundKey, value);
				if (value)
				{
					foreach (string id in new List<string>(_units.Keys))
					{
						if (id != MusicId)
						{
							Stop(id);
						}
					}
				}
			}
		}

		public static AudioUnit Play(AudioClip pClip)
		{
			return Start(null, pClip, false, null, Vector3.zero);
		}

		public static AudioUnit Play(string pId, AudioClip pClip)
		{
			return Start(pId, pClip, false, null, Vector3.zero);
		}

		public static AudioUnit Play(string pId, AudioClip pClip, Vector3 pPosition)
		{
			return Start(pId, pClip, false, null, pPosition);
		}

		public static AudioUnit Play(string pId, AudioClip pClip, Transform pFollow, bool pLoop)
		{
			return Start(pId, pClip, pLoop, pFollow, Vector3.zero);
		}

		public static AudioUnit PlayRandom(AudioClip[] pClips)
		{
			return Start(null, Choose(pClips), false, null, Vector3.zero);
		}

		public static AudioUnit PlayRandom(AudioClip[] pClips, Transform pFollow)
		{
			return Start(null, Choose(pClips), false, pFollow, Vector3.zero);
		}

		public static AudioUnit PlayRandom(string pId, AudioClip[] pClips, Vector3 pPosition)
		{
			return Start(pId, Choose(pClips), false, null, pPosition);
		}

		public static AudioUnit PlayRandom(string pId, AudioClip[] pClips, Transform pFollow)
		{
			return Start(pId, Choose(pClips), false, pFollow, Vector3.zero);
		}

		public static void Stop(string pId)
		{
			AudioUnit unit;
			if (_units.TryGetValue(pId, out unit))
			{
				unit.Stop();
				_units.Remove(pId);
			}
		}

		public static void FadeOutAndStop(string pId, float pTime)
		{
			AudioUnit unit = GetAudioUnit(pId);
			if (unit != null)
			{
				unit.Fade(unit.Volume, 0f, pTime, true);
			}
		}

		/// <summary>
		/// The sound playing under that id, or null.
		/// </summary>
		public static AudioUnit GetAudioUnit(string pId)
		{
			AudioUnit unit;
			if (!_units.TryGetValue(pId, out unit))
			{
				return null;
			}
			if (!unit.IsPlaying)
			{
				_units.Remove(pId);
				return null;
			}
			return unit;
		}

		/// <summary>
		/// Loops pClip as the music, unless it is playing already.
		/// </summary>
		public static void PlayMusic(AudioClip pClip)
		{
			AudioUnit music = GetAudioUnit(MusicId);
			if (music == null || music.Clip != pClip)
			{
				StartMusic(pClip);
			}
		}

		/// <summary>
		/// Fades the music playing out and pClip in, over pTime seconds.
		/// </summary>
		public static void CrossFadeMusic(float pTime, AudioClip pClip)
		{
			AudioUnit old = GetAudioUnit(MusicId);
			if (old != null && old.Clip == pClip)
			{
				return;
			}
			if (old != null)
			{
				old.Fade(old.Volume, 0f, pTime, true);
				_units.Remove(MusicId);
			}
			AudioUnit music = StartMusic(pClip);
			if (music != null && old != null)
			{
				music.Fade(0f, 1f, pTime, false);
			}
		}

		private static AudioUnit StartMusic(AudioClip pClip)
		{
			Stop(MusicId);
			if (pClip == null || IsMusicMuted)
			{
				return null;
			}
			return _units[MusicId] = new AudioUnit(MusicId, pClip, true);
		}

		private static AudioUnit Start(string pId, AudioClip pClip, bool pLoop, Transform pFollow, Vector3 pPosition)
		{
			if (pId != null)
			{
				Stop(pId);
			}
			if (pClip == null || IsSoundEffectsMuted)
			{
				return null;
			}
			AudioUnit unit = new AudioUnit(pId, pClip, pLoop);
			unit.Following = pFollow;
			unit.Position = pPosition;
			if (pId != null)
			{
				_units[pId] = unit;
			}
			return unit;
		}

		private static AudioClip Choose(AudioClip[] pClips)
		{
			return pClips == null || pClips.Length == 0 ? null : pClips[_random.Next(pClips.Length)];
		}

		private static void SetSetting(string pKey, bool pValue)
		{
			uFuga.Storage.persistent.Set(pKey, pValue);
			uFuga.Storage.persistent.Save();
		}
	}
}
