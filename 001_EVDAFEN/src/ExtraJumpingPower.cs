/*
 * Movement power that swaps the player's gravity, jump speed and horizontal jump contribution for
 * power-jump values over a limited number of jumps. SwitchOn saves the originals, subscribes to
 * jump and death events, and shows the sprite and particles. Each jump uses up one count. When the
 * count runs out or the player dies, SwitchOff restores the saved values and clears _player, and
 * IsSwitchedOn reads that field.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class ExtraJumpingPower : Power
{
    protected Player _player;
    /// <summary>
    /// Counts down once per jump. With PowerJumpCount 3, the count goes 2, 1, 0 over three jumps,
    /// and the third jump switches the power off.
    /// </summary>
    protected int _powerJumpsRemaining;
    protected tk2dAnimatedSprite _mySprite;

    public float PowerJumpGravity;
    public float PowerJumpSpeed;
    public float PowerJumpHorizontalContribution;
    protected float _originalGravity;
    protected float _originalJumpSpeed;
    protected float _originalJumpHorizontalContribution;

    protected void Awake()
    {
        PowerType = PowerType.Movement;
        _mySprite = GetComponent<tk2dAnimatedSprite>();
    }

    public void SwitchOn(Player pPlayer, CartwheelUpgradeData pSettings)
    {
        if (pPlayer == null)
            throw new ArgumentNullException("pPlayer");
        if (pSettings.PowerJumpCount <= 0)
            throw new ArgumentOutOfRangeException("pSettings.PowerJumpCount");
        if (pSettings.Floors <= 0)
            throw new ArgumentOutOfRangeException("pSettings.Floors");

        // Switching off first restores the real movement values, so the capture below never saves
        // power-jump values as the originals.
        if (IsSwitchedOn)
            SwitchOff();

        _player = pPlayer;
        _powerJumpsRemaining = pSettings.PowerJumpCount;

        _player.Movement.Jumped += OnPlayerJumped;
        _player.Movement.Died += OnPlayerDied;

        // The originals must be captured before the overrides below; SwitchOff writes them back.
        _originalGravity = _player.Movement.Gravity;
        _originalJumpSpeed = _player.Movement.JumpSpeed;
        _originalJumpHorizontalContribution = _player.Movement.JumpHorizontalContribution;

        _player.Movement.Gravity = PowerJumpGravity;
        _player.Movement.JumpSpeed = PowerJumpSpeed;
        _player.Movement.JumpHorizontalContribution = PowerJumpHorizontalContribution;

        if (_mySprite != null && _mySprite.renderer != null)
            _mySprite.renderer.enabled = true;

        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
            particles.renderer.enabled = true;
        }
    }

    public override void SwitchOff()
    {
        _powerJumpsRemaining = 0;
        
        if (_mySprite != null && _mySprite.renderer != null)
            _mySprite.renderer.enabled = false;
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.renderer.enabled = false;
        }
        
        // Restoring and unsubscribing only while _player is set, then clearing it, means a
        // repeated SwitchOff does not restore stale values.
        if (_player != null)
        {
            _player.Movement.Jumped -= OnPlayerJumped;
            _player.Movement.Died -= OnPlayerDied;

            _player.Movement.Gravity = _originalGravity;
            _player.Movement.JumpSpeed = _originalJumpSpeed;
            _player.Movement.JumpHorizontalContribution = _originalJumpHorizontalContribution;
            
            _player = null;
        }
        
        base.SwitchOff();
    }

    protected void OnPlayerJumped()
    {
        // The pre-decrement means the jump that brings the count to zero is the last one with
        // power-jump settings.
        if (--_powerJumpsRemaining == 0)
            SwitchOff();
    }

    protected void OnPlayerDied()
    {
        SwitchOff();
    }

    public bool IsSwitchedOn
    {
        get
        {
            return _player != null;
        }
    }
}
