/*
 * Movement power that takes over the player for a set time. SwitchOn disables the normal
 * controller and movement, sends the player toward the nearer tower wall and optionally spawns
 * coin rows. Update then moves the player up the wall and handles jumps between walls from
 * horizontal input. When time runs out it kicks the player off and calls SwitchOff, which restores
 * control, records the coin stat and clears state. IsSwitchedOn simply reports whether a player is
 * held.
 */
using System;
using EVDAFEN;
using UnityEngine;

public class WallWalkingPower : Power
{
    public float WalkSpeed;
    public float WallSwitchAcceleration;
    public float WallSwitchSensitivity;
    public float WallSwitchJumpSpeed;
    public float WallSwitchVerticalAcceleration;
    public ParticleSystem ParticleSystem;
    public AudioClip WallrunSound;
    public AudioClip[] WalljumpSounds;
    
    /// <summary>
    /// Non-null exactly while the power is on; Update does nothing while it is null.
    /// </summary>
    protected Player _player;

    protected float _currentWalkSpeed;
    protected Transform _playerSpriteTransform;
    /// <summary>
    /// Largest distance from the center the player can reach: half the tower width minus the
    /// sprite's half height, set in SwitchOn.
    /// </summary>
    protected float _halfTowerWidth;
    protected float _durationRemaining;
    protected int _coinRowValue;
    protected int _coinsCollected;
    protected WallSide _walkingOnWall;
    /// <summary>
    /// Horizontal speed while jumping between walls: positive toward the right, negative toward the
    /// left, and 0 while attached to a wall, which is the only time input is read.
    /// </summary>
    private float _wallSwitchSpeed;

    protected enum WallSide {
        Right,
        Left
    }

    protected void Awake()
    {
        PowerType = PowerType.Movement;
    }

    // Update is called once per frame
    protected void Update () 
    {
        if ( _player != null && _durationRemaining > 0f )
        {
            // While the game is paused nothing runs, so the remaining duration does not tick down.
            if ( _player.GameContext.IsPaused )
            {
                return;
            }
            _durationRemaining -= Time.deltaTime;
            if (_durationRemaining <= 0f )
            {
                // On expiry the player is pushed away from the current wall at three quarters of
                // the maximum horizontal speed and JumpMaxHeight is triggered before control
                // returns.
                float kickoutSpeed = _player.Movement.MaximumHorizontalSpeed * 0.75f;
                _player.Movement.Velocity = new Vector2(_walkingOnWall == WallSide.Right ? -kickoutSpeed : kickoutSpeed, 0f);
                _player.Movement.JumpMaxHeight();
                SwitchOff();
            }
            else
            {
                if ( _walkingOnWall == WallSide.Right )
                {
                    // At or beyond the wall edge the player counts as attached: sideways motion
                    // stops, climbing speed resets to WalkSpeed and the wall particles start.
                    if ( _player.Movement.Position.x >= _halfTowerWidth )
                    {
                        _wallSwitchSpeed = 0f;
                        _currentWalkSpeed = WalkSpeed;
                        if ( !ParticleSystem.isPlaying )
                        {
                            ParticleSystem.Play();
                        }
                    }
                    else
                    {
                        // Mid-jump, the sideways speed grows toward the target wall and the
                        // climbing speed grows too, so a longer jump climbs faster.
                        _wallSwitchSpeed += WallSwitchAcceleration * Time.deltaTime;
                        _currentWalkSpeed += WallSwitchVerticalAcceleration * Time.deltaTime;
                    }
                }
                else
                {
                    if ( _player.Movement.Position.x <= -_halfTowerWidth )
                    {
                        _wallSwitchSpeed = 0f;
                        _currentWalkSpeed = WalkSpeed;
                        if ( !ParticleSystem.isPlaying )
                        {
                            ParticleSystem.Play();
                        }
                    }
                    else
                    {
                        _wallSwitchSpeed -= WallSwitchAcceleration * Time.deltaTime;
                        _currentWalkSpeed += WallSwitchVerticalAcceleration * Time.deltaTime;
                    }
                }
                // Climbing and sideways motion are applied separately. x is clamped to the walls,
                // so an overshoot lands exactly on the edge and the next frame counts as attached.
                _player.Movement.Position += new Vector2(0f, _currentWalkSpeed * Time.deltaTime);
                _player.Movement.Position = new Vector2(Mathf.Clamp(_player.Movement.Position.x + (_wallSwitchSpeed * Time.deltaTime), -_halfTowerWidth, _halfTowerWidth), _player.Movement.Position.y);

                // Touch input switches on any push toward the other wall; other input must pass
                // WallSwitchSensitivity. Example: with sensitivity 0.3 on the right wall, an axis
                // of -0.4 switches but -0.2 does not.
                if ( _wallSwitchSpeed == 0f )
                {
                    PlayerController controller = _player.Controller;
                    if ( controller.UseTouchInput )
                    {
                        if ( _walkingOnWall == WallSide.Right && controller.HorizontalAxis < 0f )
                        {
                            SwitchToSide(WallSide.Left);
                        }
                        else
                        {
                            if ( _walkingOnWall == WallSide.Left && controller.HorizontalAxis > 0f )
                            {
                                SwitchToSide(WallSide.Right);
                            }
                        }
                    }
                    else
                    {
                        if ( _walkingOnWall == WallSide.Right && controller.HorizontalAxis < -WallSwitchSensitivity )
                        {
                            SwitchToSide(WallSide.Left);
                        }
                        else
                        {
                            if ( _walkingOnWall == WallSide.Left && controller.HorizontalAxis > WallSwitchSensitivity )
                            {
                                SwitchToSide(WallSide.Right);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the wall and mirrors and rotates the sprite 90 degrees to stand on it. It also moves
    /// the particles 0.2 inward from the sprite edge and launches toward that wall at
    /// WallSwitchJumpSpeed.
    /// </summary>
    protected void SwitchToSide(WallSide pSide)
    {
        _walkingOnWall = pSide;
        Debug.Log("Switched walls to " + _walkingOnWall);
        if ( _walkingOnWall == WallSide.Right )
        {
            _player.Sprite.IsMirrored = true;
            _playerSpriteTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
            _playerSpriteTransform.localPosition = new Vector3(_player.Sprite.HalfHeight, _player.Sprite.HalfHeight, 0f);
            ParticleSystem.Stop();
            ParticleSystem.transform.localPosition = new Vector3(_player.Sprite.HalfHeight - 0.2f, _player.Sprite.HalfHeight, 0f);
            _wallSwitchSpeed = WallSwitchJumpSpeed;
        }
        else
        {
            if ( _walkingOnWall == WallSide.Left )
            {
                _player.Sprite.IsMirrored = false;
                _playerSpriteTransform.localEulerAngles = new Vector3(0f, 0f, -90f);
                _playerSpriteTransform.localPosition = new Vector3(-_player.Sprite.HalfHeight, _player.Sprite.HalfHeight, 0f);
                ParticleSystem.Stop();
                ParticleSystem.transform.localPosition = new Vector3(-_player.Sprite.HalfHeight + 0.2f, _player.Sprite.HalfHeight, 0f);
                _wallSwitchSpeed = -WallSwitchJumpSpeed;
            }
        }
        // The wallrun loop stops for the jump sound and restarts 0.4 seconds later; cancelling the
        // pending call first keeps quick switches from queuing several.
        EVDAFEN.Audio.Stop("wallrun");
        EVDAFEN.Audio.PlayRandom("jump", WalljumpSounds, _playerSpriteTransform);
        CancelInvoke("PlayWallrunSound");
        Invoke("PlayWallrunSound", 0.4f);
    }

    private void PlayWallrunSound() 
    {
        EVDAFEN.Audio.Play("wallrun", WallrunSound, _playerSpriteTransform, true);
    }

    public void SwitchOn(Player pPlayer, float pDuration, float pSpeed, int pCoinValue)
    {
        // Throws on a null player or a non-positive duration. If the power is already on, it
        // switches off first so the coin handler is not attached twice.
        if ( pPlayer == null )
        {
            throw new ArgumentNullException("pPlayer");
        }
        if ( pDuration <= 0f )
        {
            throw new ArgumentOutOfRangeException("pDuration");
        }
        if ( IsSwitchedOn )
        {
            SwitchOff();
        }
        SwitchOn(pPlayer.GameContext);
        _player = pPlayer;
        _playerSpriteTransform = _player.Sprite.transform;
        _durationRemaining = pDuration;
        _coinRowValue = pCoinValue;
        // The speed argument overwrites the serialized WalkSpeed, which SpawnCoins also reads.
        WalkSpeed = pSpeed;
        _player.PickupCollector.CollectedCoin += OnCoinCollected;
        // Example: 10 segments of width 8 and a sprite half height of 2 give 10*8*0.5-2 = 38.
        _halfTowerWidth = (_player.GameContext.TowerLayout.FullWidthInSegments * _player.GameContext.TowerLayout.SegmentBaseWidth) * 0.5f - _player.Sprite.HalfHeight;
        _player.GameContext.TrackingCamera.SoftOffset = 10f;
        // The normal controller and movement are disabled so only Update moves the player until
        // SwitchOff re-enables them.
        _player.Controller.enabled = false;
        _player.Movement.enabled = false;
        _playerSpriteTransform.localPosition = Vector3.zero;
        _player.Sprite.Play(PlayerBodySprite.BodySpriteClipId.Walk);
        // Picks the wall on the player's current side (an x of exactly 0 goes left) and starts the
        // jump there.
        SwitchToSide((_player.Movement.Position.x > 0f) ? WallSide.Right : WallSide.Left);
        if ( _coinRowValue > 0 )
        {
            // Handed to DelayToNextFrame rather than called here; only a positive coin value
            // spawns rows.
            uFuga.Instance.DelayToNextFrame(SpawnCoins);
        }
    }

    protected void SpawnCoins()
    {
        // Covers the height climbed over the remaining time minus 2.3 seconds. Example: speed 20
        // with 5 seconds left gives 54 units.
        float wallWalkingWidth = WalkSpeed * (_durationRemaining - 2.3f);

        GameContext context = _player.GameContext;

        float coinXBase = WalkSpeed * 0.04f;

        bool leftSideStarts = false;

        // Rows start 30 units above the player and are spaced randomly between 13.2 and 30.8 units
        // apart (0.6 to 1.4 times 22).
        for ( float yOffset = 0f; yOffset < wallWalkingWidth; yOffset += (UnityEngine.Random.value * 0.8f + 0.6f) * 22f )
        {
            float coinXPosition = coinXBase;
            Vector2 pos = new Vector2(0f, _player.Movement.Position.y + 30f + yOffset);

            // Existing coins are cleared from 2 units below the row up to an estimate of the row's
            // top end.
            context.PickupGenerator.HideCoinsBetween(pos.y - 2f, (pos.y + 4f + context.TowerLayout.FullWidthInSegments / 2 * coinXPosition));

            // Uses integer halves of the segment count. Example: 10 segments give i = -4, -2, 0,
            // 2, 4, and x is i times the segment width.
            for ( int i = -(context.TowerLayout.FullWidthInSegments / 2) + 1; i < context.TowerLayout.FullWidthInSegments / 2; i += 2 )
            {
                pos.x = i * context.TowerLayout.SegmentBaseWidth;
                if ( leftSideStarts )
                {
                    pos.x = -pos.x;
                }
                context.PickupGenerator.GenerateCoinWithValue(pos, _coinRowValue);
                coinXPosition += WallSwitchVerticalAcceleration * 0.002f;
                // Each coin sits higher than the last by a step that itself grows, giving a rising
                // diagonal row whose direction flips every row.
                pos.y += coinXPosition;
            }

            leftSideStarts = !leftSideStarts;
        }
    }

    public override void SwitchOff()
    {
        // Can be called when already off: the player block is skipped, and only the sound stop and
        // the base SwitchOff run.
        EVDAFEN.Audio.FadeOutAndStop("wallrun", 0.1f);
        CancelInvoke("PlayWallrunSound");
        if ( _player != null )
        {
            _player.GameContext.DeactivateCoinPattern(PowerupSpecialCoinPattern.WallWalking);
            _player.Movement.Died -= OnPlayerDied;
            _player.GameContext.TrackingCamera.SoftOffset = 0f;
            _player.Controller.enabled = true;
            _player.Movement.enabled = true;
            ParticleSystem.Stop();
            _player.PickupCollector.CollectedCoin -= OnCoinCollected;
            // Keeps the best coin count from any single wall walk on the profile before the
            // counter resets.
            EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.Stats.MostCoinsUsingWallwalk = Mathf.Max(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.Stats.MostCoinsUsingWallwalk, _coinsCollected);
            _coinsCollected = 0;
            _player = null;
        }
        base.SwitchOff();
    }

    private void OnCoinCollected(int pValue)
    {
        _coinsCollected += pValue;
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
