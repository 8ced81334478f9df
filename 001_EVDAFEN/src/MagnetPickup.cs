/*
 * Magnet powerup. On pickup it logs a metric, attaches a new magnet effect to the player at its
 * origin, and switches it on with the upgrade data for the active profile's magnet level. It
 * counts as unlocked only when that level is non-zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagnetPickup : Pickup
{
	// Reporting
	protected static Dictionary<string, string> _metricEventParams =
		new Dictionary<string, string> {
			{ "type", "Magnet"}
		};
	
	// Powerup effect prefab
	public PowerupCoinMagnet PowerupEffectPrefab;
	public MagnetUpgradeData[] UpgradeData;

	private void Awake()
	{
		base.Awake();
		
		_collisionRadius = 1.6f;
	}
	
	protected override void OnPickup(Player pTakingPlayer)
	{
		EVDAFEN.IcyTowerMetrics.LogEvent("GamePowerup", MagnetPickup._metricEventParams, EVDAFEN.IcyTowerMetrics.StandardParams.Default);
		
		if (PowerupEffectPrefab == null)
		{
			Debug.LogError("Can't create magnet effect - no effect prefab assigned");
			return;
		}
		
		PowerupCoinMagnet magnetEffect = (PowerupCoinMagnet) Object.Instantiate(PowerupEffectPrefab);
		
		magnetEffect.transform.parent = pTakingPlayer.transform;
		magnetEffect.transform.localPosition = Vector3.zero;
		
		// Not null here: Take only reaches OnPickup when IsUnlocked, meaning the magnet level is
		// non-zero.
		MagnetUpgradeData upgradeData = this.GetUpgradeData<MagnetUpgradeData>(UpgradeData);
		magnetEffect.RemoveCollidingPowerFromPlayer(pTakingPlayer);
		magnetEffect.SwitchOn(pTakingPlayer, upgradeData, CoinMagnet.NormalAttractionAcceleration);
	}
	
	
	protected override void OnRestart()
	{
	}
	
	public override bool IsUnlocked
	{
		get { return this.GetUpgradeLevel<MagnetUpgradeData>() != 0; }
	}
	
	public override int GetLevel()
	{
		return this.GetUpgradeLevel<MagnetUpgradeData>();
	}
}
