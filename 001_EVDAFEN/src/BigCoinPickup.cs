/*
 * A pickup that counts as unlocked while its upgrade level is nonzero. On pickup it logs a
 * GamePowerup metric tagged BigCoin with the default standard parameters, credits the player with
 * the Coins amount from the upgrade data for the current level, and plays an extra sound at its
 * position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class BigCoinPickup : Pickup
{

    public AudioClip AdditionalPickupSound;

    public BigCoinUpgradeData[] UpgradeData;

    protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string> { 
            { "type","BigCoin" },
        };

    void Awake()
    {
        base.Awake();
        // This runs after base.Awake, so this radius is the value left in place.
        _collisionRadius = 1.6f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("GamePowerup", _metricEventParams, EVDAFEN.IcyTowerMetrics.StandardParams.Default);

        var data = GetUpgradeData(UpgradeData);

        pTakingPlayer.PickupCollector.OnCoinCollected(data.Coins);
        
		EVDAFEN.Audio.Play("bigcoin_pickup", AdditionalPickupSound, this.transform.position);
    }

    public override bool IsUnlocked { get { return GetUpgradeLevel<BigCoinUpgradeData>() != 0; } }

    protected override void OnRestart()
    {
    }

    public override int GetLevel()
    {
        return GetUpgradeLevel<BigCoinUpgradeData>();
    }
}

[Serializable]
public class BigCoinUpgradeData
{
    public int Coins = 50;
}
