/*
 * Turns device tilt into a horizontal axis, boosting sideways tilt when the device is upright,
 * then adds keyboard input, clamped to -1..1.
 */
namespace EVDAFEN
{
	using UnityEngine;

	public class TiltInput
	{
		public float StandupFudgeFactor = 0.3f;

		public virtual float HorizontalAxis
		{
			get
			{
				float axis = Input.acceleration.x;

				if ( StandupFudgeFactor < 1f )
				{
					if ( Input.acceleration.y < 0f )
					{
						axis /= 1f - StandupFudgeFactor * -Input.acceleration.y;
					}
				}

				return Mathf.Clamp(axis + Input.GetAxis("Horizontal"), -1f, 1f);
			}
		}
	}
}
