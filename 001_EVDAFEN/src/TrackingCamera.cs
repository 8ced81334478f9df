using System;
using UnityEngine;

/// <summary>
/// The game camera: follows the player up the tower, with extra offsets and a shake.
/// </summary>
public class TrackingCamera : MonoBehaviour
{
	public float SoftOffset { get; set; }

	public float MenuOffset { get; set; }

	public void Shake(float pDuration, float pStrength)
	{
		throw new NotImplementedException("issue #4");
	}
}
