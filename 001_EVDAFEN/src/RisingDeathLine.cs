using System;
using UnityEngine;

/// <summary>
/// The line below the player that rises ever faster; falling under it ends the game.
/// </summary>
public class RisingDeathLine : MonoBehaviour
{
	/// <summary>
	/// Raised while a speed increase is coming, with the seconds left until it.
	/// </summary>
	public event Action<float> SpeedIncreaseImminent;

	public event Action SpeedIncreased;

	public event Action StartedRising;
}
