/*
 * Base class for player powers. It registers with the game context on switch-on, switches itself
 * off and is destroyed when the game ends, can end together with another power, and raises
 * SwitchedOff when it ends.
 */
using UnityEngine;
using System;

public class Power : MonoBehaviour
{
    public PowerType PowerType;
    protected Power _tiedLifetimePower;
    protected GameContext _gameContext;

    public void RemoveCollidingPowerFromPlayer(Player pPlayer)
    {
        // Passive powers never displace others. Other powers on the player with the same type are
        // switched off.
        if (PowerType == PowerType.Passive)
            return;
        
        Power[] furtherPowers = pPlayer.GetComponentsInChildren<Power>();
        foreach (Power p in furtherPowers)
        {
            if (p == this)
                continue;
            
            if (p.PowerType != PowerType)
                continue;
            
            if (p.gameObject != null)
                p.SwitchOff();
        }
    }

    /// <summary>
    /// After this call, this power switches off whenever pPower switches off.
    /// </summary>
    public void TieToLifetime(Power pPower)
    {
        _tiedLifetimePower = pPower;
        pPower.SwitchedOff += SwitchOff;
    }

    protected void OnGameEnded()
    {
        SwitchOff();
        Destroy(gameObject);
    }

    protected void SwitchOn(GameContext pContext)
    {
        _gameContext = pContext;
        _gameContext.OnPowerSwitchedOn(this);
        _gameContext.GameEnded += OnGameEnded;
    }

    public virtual void SwitchOff()
    {
        // The tie is removed first, so this power no longer listens to the other power after it
        // has ended.
        if (_tiedLifetimePower != null)
        {
            _tiedLifetimePower.SwitchedOff -= SwitchOff;
            _tiedLifetimePower = null;
        }
            
        if (_gameContext != null)
        {
            _gameContext.OnPowerSwitchedOff(this);
            _gameContext.GameEnded -= OnGameEnded;
        }

        if (SwitchedOff != null)
            SwitchedOff();
    }

    public event Action SwitchedOff;
}
