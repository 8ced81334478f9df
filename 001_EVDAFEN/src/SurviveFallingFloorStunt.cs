/*
 * Stunt that counts landings on falling floors and checks that count on the next landing on a
 * stable floor. In Consecutive mode that stable landing resets the count, so the falling floors
 * must come in one unbroken run.
 */
using UnityEngine;

public class SurviveFallingFloorStunt : Stunt
{
	public int FallingFloorsToJumpOn;
	public bool Consecutive;
	int _currentFallingFloorCount;
	
	protected override void OnGameStarted ()
	{	
		_gameContext.Player.Movement.LandedOnFloor += OnLanded;
		_currentFallingFloorCount = 0;
	}

	protected override void OnGameEnded ()
	{	
		_gameContext.Player.Movement.LandedOnFloor -= OnLanded;
	}
	
	protected void OnLanded(Floor pFloor)
	{	
		if(pFloor.IsFalling)
		{
			_currentFallingFloorCount++;
		}
		else
		{
			// Completion is checked only on a stable floor, so the player must land safely after
			// the last falling one.
			if(!IsCompleted && _currentFallingFloorCount >= FallingFloorsToJumpOn)
			{
				Complete();
			}
			
			if(Consecutive)
			{
				_currentFallingFloorCount = 0;
			}
		}
	}
}
