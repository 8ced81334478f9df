using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Tells when the player reaches a milestone floor: the milestone's number and the floor's height.
	/// </summary>
	public class MilestoneDetector : MonoBehaviour
	{
		public GameContext GameContext;

		public event Action<int, float> MilestoneReached;
	}
}
