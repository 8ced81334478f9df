/*
 * Stunt completed at game end when this round's highest floor equals the coins collected this
 * round.
 */
using UnityEngine;

public class SameFloorAsCoinsStunt : Stunt {

	protected override void OnGameStarted ()
	{
	}

	protected override void OnGameEnded ()
	{
		if(!IsCompleted 
			&& _gameContext.HighestFloorLevelThisRound == _gameContext.CoinsCollectedThisRound)
		{
			Complete();
		}
	}
}
