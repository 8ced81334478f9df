/*
 * Stunt completed on a landing when this round's highest floor is at least FloorToReach. This only
 * counts before the rising death line's speed has increased CollapseIndex times.
 */
using UnityEngine;

public class ReachFloorBeforeCollapseStunt : Stunt
{
	public int FloorToReach;
	public int CollapseIndex;
	protected int _increasesSeen;
	
	public override bool IsPossibleToComplete
	{
		get
		{
			// Impossible once the profile's start floor is at or above the target.
			return	EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings.StartFloor 
						< FloorToReach;
		}
	}
	
	protected override void OnGameStarted ()
	{	
		_increasesSeen = 0;
		_gameContext.Player.Movement.LandedOnFloor += OnLanded;
		_gameContext.RisingDeathLine.SpeedIncreased += OnSpeedIncreased;
	}

	protected void Cleanup ()
	{
		_gameContext.Player.Movement.LandedOnFloor -= OnLanded;
		_gameContext.RisingDeathLine.SpeedIncreased -= OnSpeedIncreased;
	}

	protected override void OnGameEnded ()
	{
		Cleanup();
	}

	protected void OnLanded (Floor pFloor)
	{
		if(_gameContext.HighestFloorLevelThisRound >= FloorToReach)
		{
			Complete();
		}
	}

	protected void OnSpeedIncreased()
	{
		_increasesSeen++;
		// After the CollapseIndex-th speed increase both handlers are removed, so later landings
		// no longer count; e.g. with CollapseIndex 2, tracking stops at the second increase.
		if(_increasesSeen >= CollapseIndex)
		{
			Cleanup();
		}
	}
}
