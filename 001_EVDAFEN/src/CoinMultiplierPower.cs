/*
 * Passive power that adds BonusMultiplier to the player's coin value multiplier while it is on;
 * SwitchOff subtracts the same amount and destroys the object.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class CoinMultiplierPower : Power
{
    public int BonusMultiplier;
    
    protected Player _player;

    protected void Awake()
    {
        PowerType = PowerType.Passive;
    }

    public void SwitchOn(Player pPlayer)
    {
        if (pPlayer == null)
            throw new ArgumentNullException("pPlayer");
        
        _player = pPlayer;
        // The value is added rather than assigned, so it stacks with other changes such as the
        // magnet's double-coin increment.
        _player.PickupCollector.CoinValueMultiplier += BonusMultiplier;
    }

    public override void SwitchOff()
    {
        _player.PickupCollector.CoinValueMultiplier -= BonusMultiplier;
        base.SwitchOff();
        Destroy(gameObject);
    }
}
