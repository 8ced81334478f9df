using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Plays sound effects and music. Sounds started under an id can be found, stopped or faded by that id.
	/// </summary>
	public static class Audio
	{
		public static bool IsMusicMuted { get; set; }

		public static bool IsSoundEffectsMuted { get; set; }

		public static AudioUnit Play(AudioClip pClip)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit Play(string pId, AudioClip pClip)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit Play(string pId, AudioClip pClip, Vector3 pPosition)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit Play(string pId, AudioClip pClip, Transform pFollow, bool pLoop)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit PlayRandom(AudioClip[] pClips)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit PlayRandom(AudioClip[] pClips, Transform pFollow)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit PlayRandom(string pId, AudioClip[] pClips, Vector3 pPosition)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit PlayRandom(string pId, AudioClip[] pClips, Transform pFollow)
		{
			throw new NotImplementedException("issue #4");
		}

		public static void Stop(string pId)
		{
			throw new NotImplementedException("issue #4");
		}

		public static void FadeOutAndStop(string pId, float pTime)
		{
			throw new NotImplementedException("issue #4");
		}

		public static AudioUnit GetAudioUnit(string pId)
		{
			throw new NotImplementedException("issue #4");
		}

		public static void PlayMusic(AudioClip pClip)
		{
			throw new NotImplementedException("issue #4");
		}

		public static void CrossFadeMusic(float pTime, AudioClip pClip)
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
