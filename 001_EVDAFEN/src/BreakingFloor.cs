/*
 * Subscribes to its floor's PlayerLandedOn event in Start, breaks that floor on every landing, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class BreakingFloor : SpecialFloorBehavior
{
	protected void Start()
	{
		_myFloor.PlayerLandedOn += OnPlayerLandedOn;
	}

	protected void OnDestroy()
	{
		if ((bool)_myFloor)
		{
			_myFloor.PlayerLandedOn -= OnPlayerLandedOn;
		}
	}

	protected void OnPlayerLandedOn(Player pPlayer)
	{
		_myFloor.Break();
	}
}
