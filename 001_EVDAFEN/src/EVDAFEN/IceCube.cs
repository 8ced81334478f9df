using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The reward token that is opened in the reward token cash-in; SpeedMod scales its opening animation.
	/// </summary>
	public class IceCube : MonoBehaviour
	{
		public float SpeedMod { get; set; }

		public void Open(bool pSilent)
		{
			throw new NotImplementedException("issue #6");
		}

		public void Reset()
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
