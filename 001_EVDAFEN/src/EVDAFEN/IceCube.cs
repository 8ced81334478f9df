using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The reward token that is opened in the reward token cash-in; SpeedMod scales its opening animation.
	/// </summary>
	public class IceCube : MonoBehaviour
	{
		// The ice that breaks away when the cube is opened.
		public Transform Ice;
		public ParticleSystem Shards;
		public AudioClip OpenSound;

		public float SpeedMod { get; set; }

		public void Open(bool pSilent)
		{
			Go.to(Ice, 0.69f * SpeedMod, new TweenConfig().scale(Vector3.zero));
			Shards.Play();
			if (!pSilent)
			{
				Audio.Play("icecube", OpenSound);
			}
		}

		public void Reset()
		{
			Go.killAllTweensWithTarget(Ice);
			Ice.localScale = Vector3.one;
			Shards.Stop();
		}
	}
}
