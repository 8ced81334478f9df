/*
 * Accumulates coin value persistently, but only while the chosen power is on. Switching that power
 * on attaches the coin handler, and switching it off detaches it. Game end detaches all three
 * handlers, so no counting carries past the game.
 */
using UnityEngine;

public class AccumulateCoinsStuntWithPowerup : Stunt
{
	public int CoinsToAccumulate;
	public PowerEnum PowerType;
	
	protected override void OnGameStarted()
	{
		_gameContext.PowerSwitchedOn += OnPowerSwitchedOn;
		_gameContext.PowerSwitchedOff += OnPowerSwitchedOff;
	}

	private void OnPowerSwitchedOn(Power pPower)
	{
		// The power object's type name, as given by Type.ToString, must equal the enum member's
		// name for the coin handler to be attached.
		if (pPower.GetType().ToString() == PowerType.ToString())
			_gameContext.CoinCollected += OnCoinCollected;
	}
	
	private void OnPowerSwitchedOff(Power pPower)
	{
		if (pPower.GetType().ToString() == PowerType.ToString())
			_gameContext.CoinCollected -= OnCoinCollected;
	}

	protected override void OnGameEnded()
	{
		// The coin handler is removed here too, because the power may still be on when the game
		// ends.
		_gameContext.CoinCollected -= OnCoinCollected;
		_gameContext.PowerSwitchedOn -= OnPowerSwitchedOn;
		_gameContext.PowerSwitchedOff -= OnPowerSwitchedOff;
	}

	public override int GetPersistentProgressGoal()
	{
		return CoinsToAccumulate;
	}

	protected void OnCoinCollected(int pValue)
	{
		var newTotal = AddPersistentProgress(pValue);
		if (!IsCompleted && newTotal >= CoinsToAccumulate)
		{
			Complete();
		}
	}
}
