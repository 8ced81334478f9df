/*
 * Wall-walking powerup. On pickup it reuses the player's wall-walking power or attaches a new one
 * and switches it on with the level's settings. It may also add a magnet and a coin-value effect
 * whose lifetimes are tied to that power. When no power prefab is set, only the metric is logged.
 */
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class WallWalkingPickup : Pickup
{
	// Reporting
	protected static Dictionary<string, string> _metricEventParams =
		new Dictionary<string, string> {
			{ "type", "WallWalking"}
		};
	
	public WallWalkingPower PowerupPrefab;
	public CoinMagnet CoinMagnetEffectPrefab;
	public CoinMultiplierPower CoinValueEffectPrefab;

	public WallWalkingUpgradeData[] UpgradeData;
	
	private void Awake()
	{
		base.Awake();
		
		_collisionRadius = 1.6f;
	}
	
	protected override void OnPickup(Player pTakingPlayer)
	{
		// reporting
		EVDAFEN.IcyTowerMetrics.LogEvent("GamePowerup", WallWalkingPickup._metricEventParams, EVDAFEN.IcyTowerMetrics.StandardParams.Default);
		if (PowerupPrefab != null)
		{
			WallWalkingPower power = pTakingPlayer.GetComponentInChildren<WallWalkingPower>();
			if (power == null)
			{	
				power = (WallWalkingPower) Object.Instantiate(PowerupPrefab);
				power.transform.parent = pTakingPlayer.transform;
				power.transform.localPosition = Vector3.zero;
			}
			
			// Not null, since OnPickup needs a non-zero level to run.
			WallWalkingUpgradeData upgradeData = this.GetUpgradeData<WallWalkingUpgradeData>(UpgradeData);
			power.RemoveCollidingPowerFromPlayer(pTakingPlayer);
			// Coin spawning mode is 2 when red coins are enabled, otherwise 1 for coins, otherwise
			// 0; red wins when both flags are set.
			power.SwitchOn(pTakingPlayer, upgradeData.Duration, upgradeData.Speed,
			               (upgradeData.SpawnRedCoins ? 2 : (upgradeData.SpawnCoins ? 1 : 0)));

			// the extras
			if (upgradeData.MediumMagnet) {
				CoinMagnet effect = CoinMagnet.Activate(pTakingPlayer, this.CoinMagnetEffectPrefab);
				effect.TieToLifetime(power);                                               
			}
			
			if (upgradeData.DoubleCoinValue) {
				CoinMultiplierPower effect = Object.Instantiate(CoinValueEffectPrefab) as CoinMultiplierPower;
				effect.transform.parent = pTakingPlayer.transform;
				effect.SwitchOn(pTakingPlayer);
				effect.TieToLifetime(power);
			}
		}
	}
	
	
	protected override void OnRestart()
	{
	}
	
	public override bool IsUnlocked
	{
		get { return this.GetUpgradeLevel<WallWalkingUpgradeData>() != 0; }
	}
	
	public override int GetLevel()
	{
		return this.GetUpgradeLevel<WallWalkingUpgradeData>();
	}
}
