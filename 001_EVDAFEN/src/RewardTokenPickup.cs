/*
 * Reward token that is always unlocked. When taken, it logs a metric with no extra parameters and
 * tells the player's collector.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardTokenPickup : Pickup
{
	// Reporting
	protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string>();
	
	private void Awake()
	{
		base.Awake();
		// Larger than the 1.6 radius of the powerups.
		_collisionRadius = 2.0f;
	}
	
	protected override void OnPickup(Player pTakingPlayer)
	{
		EVDAFEN.IcyTowerMetrics.LogEvent("IceCubeTaken", _metricEventParams, EVDAFEN.IcyTowerMetrics.StandardParams.Default);
		
		pTakingPlayer.PickupCollector.OnRewardTokenCollected();
	}
	
	
	protected override void OnRestart()
	{
	}
	
	public override bool IsUnlocked
	{
		get { return true; }
	}
	
	public override int GetLevel()
	{
		return 1;
	}
}
