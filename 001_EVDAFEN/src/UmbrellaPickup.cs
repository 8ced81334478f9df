/*
 * Umbrella powerup whose sprite is swapped to the branded one on wake. On pickup, any umbrella
 * already on the player is switched off and destroyed, then a new branded umbrella is attached and
 * switched on with the level's height, speed and magnet flag.
 */
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class UmbrellaPickup : Pickup
{
	// Reporting
	protected static Dictionary<string, string> _metricEventParams =
		new Dictionary<string, string> {
			{ "type", "Umbrella"}
	};
	
	public UmbrellaUpgradeData[] UpgradeData;

	private void Awake()
	{
		base.Awake();
		
		_collisionRadius = 1.6f;
		
		BrandingManifest<IcyTowerBranding>.Instance.UmbrellaPickupSprite.SwitchTarget(GetComponent<tk2dBaseSprite>());
	}
	
	protected override void OnPickup(Player pTakingPlayer)
	{
		EVDAFEN.IcyTowerMetrics.LogEvent("GamePowerup", UmbrellaPickup._metricEventParams, EVDAFEN.IcyTowerMetrics.StandardParams.Default);

		UmbrellaPower umbrella = pTakingPlayer.GetComponentInChildren<UmbrellaPower>();
		if (umbrella != null)
		{
			umbrella.SwitchOff();
			GameObject.Destroy(umbrella.gameObject);
		}
		umbrella = Instantiate(BrandingManifest<IcyTowerBranding>.Instance.UmbrellaPrefab) as UmbrellaPower;
		umbrella.transform.parent = pTakingPlayer.transform;
		
		// Not null, because OnPickup only runs when IsUnlocked, that is, with a non-zero umbrella
		// level.
		UmbrellaUpgradeData upgradeData = this.GetUpgradeData<UmbrellaUpgradeData>(UpgradeData);
		umbrella.RemoveCollidingPowerFromPlayer(pTakingPlayer);
		umbrella.SwitchOn(pTakingPlayer, upgradeData.Height, upgradeData.Speed, upgradeData.MediumMagnet, true);
	}
	
	protected override void OnRestart()
	{
	}
	
	public override bool IsUnlocked
	{
		get { return this.GetUpgradeLevel<UmbrellaUpgradeData>() != 0; }
	}
	
	public override int GetLevel()
	{
		return this.GetUpgradeLevel<UmbrellaUpgradeData>();
	}
}
