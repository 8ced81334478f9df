/*
 * Stunt completed by NumberOfKickbacks kickbacks in one game at or above MinimumFloor. With
 * ForbidUsingBeforeMinimumFloor, a kickback below that floor fails the stunt for the rest of the
 * game.
 */
using UnityEngine;

public class UseKickbackStunt : Stunt {

	public int NumberOfKickbacks = 1;
	public int MinimumFloor;
	public bool ForbidUsingBeforeMinimumFloor;
	
	int _usesThisGame;
	bool _failedThisGame;
	
	protected override void OnGameStarted ()
	{	
		_gameContext.PlayerKickedBack += OnPlayerKickedBack;	
		_usesThisGame = 0;
		_failedThisGame = false;
	}
	
	protected override void OnGameEnded ()
	{	
		_gameContext.PlayerKickedBack -= OnPlayerKickedBack;	
	}

	void OnPlayerKickedBack ()
	{
		// Measured against this round's highest floor, not the floor the player stands on.
		if(_gameContext.HighestFloorLevelThisRound >= MinimumFloor)
		{
			_usesThisGame++;
			
			if(!IsCompleted && !_failedThisGame && _usesThisGame >= NumberOfKickbacks)
			{
				Complete();
			}
		}
		else if(ForbidUsingBeforeMinimumFloor)
		{
			_failedThisGame = true;
		}
	}
}
