/*
 * A pickup that counts as unlocked while its upgrade level is nonzero and gives the player an
 * ExtraJumpingPower configured from the upgrade data for the current level. The metric is logged
 * on every pickup, but the power is only granted and the sound only played when PowerupPrefab is
 * set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CartwheelPickup : Pickup
{

    protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string> { 
            { "type","Cartwheel" },
        };

    public AudioClip AdditionalPickupSound;

    public CartwheelUpgradeData[] UpgradeData;

    public ExtraJumpingPower PowerupPrefab;

    

    void Awake()
    {
        base.Awake();
        _collisionRadius = 1.6f;
    }//Awake

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("GamePowerup", _metricEventParams, EVDAFEN.IcyTowerMetrics.StandardParams.Default);

        if (PowerupPrefab != null)
        {
            // A power already under the player is reused; otherwise one is instantiated and
            // parented at the player's origin, so repeated pickups do not stack instances.
            ExtraJumpingPower powerup = pTakingPlayer.GetComponentInChildren<ExtraJumpingPower>();

            if (powerup == null)
            {
                powerup = (ExtraJumpingPower)GameObject.Instantiate(PowerupPrefab);
                powerup.transform.parent = pTakingPlayer.transform;
                powerup.transform.localPosition = Vector3.zero;
            }
            var data = GetUpgradeData(UpgradeData);

            // RemoveCollidingPowerFromPlayer runs before SwitchOn whether the power is new or
            // reused, and SwitchOn receives the current level's data.
            powerup.RemoveCollidingPowerFromPlayer(pTakingPlayer);
            powerup.SwitchOn(pTakingPlayer, data);

			EVDAFEN.Audio.Play("cartwheel_pickup", AdditionalPickupSound, this.transform.position);
        }

    }

    protected override void OnRestart()
    {
    }

    public override bool IsUnlocked { get { return GetUpgradeLevel<CartwheelUpgradeData>() != 0; } }

    public override int GetLevel()
    {
        return GetUpgradeLevel<CartwheelUpgradeData>();
    }
}

[Serializable]
public class CartwheelUpgradeData
{
    public bool MediumMagnet;
    public int PowerJumpCount = 3;
    public int Floors = 3;
}
