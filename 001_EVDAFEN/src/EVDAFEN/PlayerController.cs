using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Turns tilt or touch input into the player's horizontal steering.
	/// </summary>
	public class PlayerController : MonoBehaviour
	{
		public float HorizontalAxis { get; private set; }

		public float HorizontalControlFactor { get; set; } = 1f;

		public bool UseTouchInput { get; set; }

		public float TiltInput { get; private set; }

		public bool IsControlFrozen { get; set; }

		public void SimulateInput(AnimationCurve pInput, float pTime)
		{
			throw new NotImplementedException("issue #4");
		}

		public void StopSimulatingInput()
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
