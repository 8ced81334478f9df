/*
 * Stunt completed once PickupCount reward tokens are collected in a single game; the counter
 * resets at each game start.
 */
using UnityEngine;

public class PickupRewardTokensStunt : Stunt
{
	public int PickupCount;
	private int _currentPickupCount;
	
	protected override void OnGameStarted()
	{
		_gameContext.Player.PickupCollector.CollectedRewardToken += OnCollectedToken;
		_currentPickupCount = 0;
	}

	protected override void OnGameEnded()
	{
		_gameContext.Player.PickupCollector.CollectedRewardToken -= OnCollectedToken;
	}

	void OnCollectedToken ()
	{
		_currentPickupCount++;
		
		// A PickupCount of zero or less completes on the first token.
		if(!IsCompleted && _currentPickupCount >= PickupCount)
		{
			Complete();
		}
	}
}
