/*
 * Replaces tilt with touch steering. The most recently begun touch that is still down sets the
 * direction: -1 on the left half of the screen, 1 on the right. fingerOrder keeps finger ids
 * newest first across calls, so the getter has to be read every frame to see each Began and Ended
 * phase.
 */
namespace EVDAFEN
{
	using UnityEngine;
	using System.Collections.Generic;

	public class TouchInput : TiltInput
	{
		public float LatestTouchValue = 0f;

		private List< int > fingerOrder = new List< int >();

		private void RemoveFingerId( int fingerId )
		{
			for ( int i = fingerOrder.Count - 1; i >= 0; --i )
			{
				if ( fingerOrder[i] == fingerId )
				{
					fingerOrder.RemoveAt( i );
				}
			}
		}

		public override float HorizontalAxis
		{
			get
			{
				float axisValue = 0f;

				for ( int i = 0; i < Input.touchCount; ++i )
				{
					Touch touch = Input.GetTouch( i );

					switch( touch.phase )
					{
                        case TouchPhase.Began:
						RemoveFingerId( touch.fingerId );
						fingerOrder.Insert( 0, touch.fingerId );
						break;
                        case TouchPhase.Canceled:
                        case TouchPhase.Ended:
						RemoveFingerId( touch.fingerId );
						break;
					}
				}

				axisValue = 0f;

				if ( fingerOrder.Count > 0 )
				{
					for ( int i = 0; i < Input.touchCount; ++i )
					{
						if ( Input.GetTouch( i ).fingerId == fingerOrder[ 0 ] )
						{
                            
							if ( Input.GetTouch( i ).position.x < Screen.width / 2 )
							{
								axisValue = -1f;
							}
							else
							{
								axisValue = 1f;
							}
					
							break;
						}
					}
				}

				// Holds the touch part alone, before keyboard input is added and the result is
				// clamped.
				LatestTouchValue = axisValue;

				axisValue += Input.GetAxis("Horizontal");

				return Mathf.Clamp( axisValue, -1f, 1f );
			}
		}
	}
}
