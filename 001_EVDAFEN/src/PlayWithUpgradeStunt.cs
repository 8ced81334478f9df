/*
 * Stunt tied to upgrades held at minimum levels. Without RequirePickup it completes when
 * OnLeftMyStuff is called and every level is met. With RequirePickup the levels are checked at
 * game start, and every listed upgrade must then be picked up in that game.
 */
using UnityEngine;
using EVDAFEN;

public class PlayWithUpgradeStunt : Stunt {
	public NeededUpgrade[] NeededUpgrades;
	public bool RequirePickup;
		
	bool CheckUpgradeLevels()
	{
		foreach(NeededUpgrade needed in NeededUpgrades)
		{
			if(PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel(needed.Upgrade) < needed.MinimumLevel)
			{
				return false;
			}
		}
		
		return true;
	}
	
	protected override void OnGameStarted ()
	{
		if(IsCompleted)
			return;
		
		// The pickup flags live on the serialized NeededUpgrade entries, so they are cleared each
		// game to keep progress within a single game.
		foreach(NeededUpgrade needed in NeededUpgrades)
		{
			needed.HasPickedUp = false;
		}
		
		// If the levels are not met at game start, no handler is attached and pickups in this game
		// cannot complete the stunt.
		if(RequirePickup && CheckUpgradeLevels())
		{
			_gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
		}
	}
	
	public override void OnLeftMyStuff()
	{
		if(IsCompleted)
			return;
		
		if(!RequirePickup && CheckUpgradeLevels())
		{
			Complete();	
		}
	}
	
	void OnCollectedPickup (EVDAFEN.Upgrades pPickup)
	{
		if(!IsCompleted)
		{
			foreach(NeededUpgrade needed in NeededUpgrades)
			{
				if(needed.Upgrade == pPickup)
				{
					needed.HasPickedUp = true;
				}
			}
			
			// Completes only once every entry is flagged; entries naming the same upgrade are all
			// flagged by one pickup.
			foreach(NeededUpgrade needed in NeededUpgrades)
			{
				if(!needed.HasPickedUp)
					return;
			}
			
			Complete();
		}
	}
	
	protected override void OnGameEnded ()
	{
		_gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
	}
}

[System.Serializable]
public class NeededUpgrade 
{
	public EVDAFEN.Upgrades Upgrade;
	public int MinimumLevel;
	
	[HideInInspector] public bool HasPickedUp;
}
