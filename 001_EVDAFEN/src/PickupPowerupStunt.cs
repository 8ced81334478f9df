/*
 * Stunt completed by collecting PickupCount powerups in one game, counting either one chosen kind
 * or any kind. It can also be limited to games where a named booster is enabled.
 */
using UnityEngine;

public class PickupPowerupStunt : Stunt
{
	public EVDAFEN.Upgrades Pickup;
	public int	PickupCount;
	public string RequiredBooster;
	private int _currentPickupCount;
	
	protected override void OnGameStarted()
	{
		_currentPickupCount = 0;
		// Without the required booster the handler is never attached, so the count stays at zero
		// for that game.
		if(string.IsNullOrEmpty(RequiredBooster) || _gameContext.CurrentGameParameters.HasEnabledBooster(RequiredBooster))
		{
			_gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
		}
	}

	protected override void OnGameEnded()
	{
		_gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
	}

	void OnCollectedPickup (EVDAFEN.Upgrades pPickup)
	{	
		if ( pPickup == EVDAFEN.Upgrades.None )
			return;
		// AnyPowerup acts as a wildcard; otherwise only the configured kind counts.
		if(this.Pickup != EVDAFEN.Upgrades.AnyPowerup && pPickup != this.Pickup)
			return;
		
		_currentPickupCount++;
		
		if(!IsCompleted && _currentPickupCount >= PickupCount)
		{
			Complete();
		}
	}
}
