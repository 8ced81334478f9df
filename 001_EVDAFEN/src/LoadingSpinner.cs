/*
 * Rotates its object in 45° steps, twelve steps per second of real time, so it keeps ticking even
 * when Time.timeScale is zero.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour 
{
	#region Members
	private const int DotsInFullCircle = 8;
	#endregion
	
	#region Update
	void Update() 
	{
		float currentTime = Time.realtimeSinceStartup * 1.5f;
		float targetRotation = ((int)(currentTime * DotsInFullCircle)) * 360 / DotsInFullCircle;
		transform.localEulerAngles = new Vector3(0.0f, 0.0f, targetRotation);
	}
	#endregion
}
