/*
 * Pulls nearby coins toward the player while switched on, and can also double coin value and
 * override the pull strength. The static Activate method reuses or creates a magnet under the
 * player and switches it on. SwitchOn checks its arguments, switches off any earlier activation,
 * registers with the game context, and then calls SwitchOn_Internal to store the player, radius
 * and acceleration and start effects and sound. Each frame, Update pulls takeable coins within the
 * radius. SwitchOff undoes each of these steps, and Expire or the player's death also destroys the
 * object.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class CoinMagnet : Power
{
    public const float NormalAttractionAcceleration = 100;
    public const float MediumAttractionRadius = 8;
    public const float MediumAttractionAcceleration = 200;
    public const float SuperStrongAttractionAcceleration = 240;
    
    public AudioClip IdleSound;
    public AudioClip PickupSound;
    public TrailRenderer Trail;
    public ParticleSystem LoopParticles;
    public ParticleSystem EndParticles;
    
    protected Transform _myTransform;
    protected tk2dAnimatedSprite _mySprite;
    protected Player _player;

    protected IPickupProvider _pickupProvider;
    /// <summary>
    /// Zero means the magnet is off: Update attracts only while this is positive, and SwitchOff
    /// resets it to zero. It is stored squared so Update can compare squared distances without
    /// taking a square root.
    /// </summary>
    protected float _attractRadiusSquared;
    protected float _attractAcceleration;
    /// <summary>
    /// Records that CoinValueMultiplier was raised by one, so SwitchOff knows to lower it again.
    /// </summary>
    protected bool _doubleCoin;
    protected bool _superStrong;
    protected bool _isTrailVisible;

    protected void Awake()
    {
        PowerType = PowerType.Passive;
        _myTransform = transform;
        _mySprite = GetComponent<tk2dAnimatedSprite>();
        // Visibility starts out false, so effects change only if that state differs; the startup
        // flag keeps EndParticles from bursting here.
        SetEffects(false, true);
    }

    protected void Start()
    {
        // The pickup provider is looked up once; without it, Update keeps the sprite hidden and
        // attracts nothing.
        GameObject context = GameObject.Find("Game Context");
        if (context != null)
            _pickupProvider = context.GetComponent<GameContext>().PickupGenerator;
        else
            Debug.LogError("Can't find game context - coin powerup will not work");
    }

    protected void Update()
    {
        if (_player == null || _player.GameContext.IsPaused)
            return;
        
        if (_pickupProvider != null && _attractRadiusSquared > 0)
        {
            if (_mySprite != null && _mySprite.renderer != null)
                _mySprite.renderer.enabled = true;
            
            // Distance is measured from a point 1.5 units above the magnet, but coins are pulled
            // toward the transform itself. With radius 8 (squared 64), a coin 6 units from that
            // point (36) is attracted, and one 9 units away (81) is not.
            Vector2 myPos = _myTransform.position;
            myPos.y += 1.5f;
            foreach (CoinPickup coin in _pickupProvider.CoinPickups)
            {
                // Coins that are already being attracted are skipped, so AttractTowards is not
                // called again for a coin still in flight.
                if (coin.CanBeTaken && !coin.IsAttracting)
                {
                    if ((myPos - coin.Position).sqrMagnitude < _attractRadiusSquared)
                        coin.AttractTowards(_myTransform, _attractAcceleration);
                }
            }
        }
        else if (_mySprite != null && _mySprite.renderer != null)
            _mySprite.renderer.enabled = false;
    }

    public void SwitchOn(Player pPlayer, MagnetUpgradeData pData, float pAttractAcceleration)
    {
        if (pPlayer == null)
            throw new ArgumentNullException("pPlayer");
        if (pData.AttractRadius <= 0)
            throw new ArgumentOutOfRangeException("Attract radius must be nonzero positive");
        if (pAttractAcceleration <= 0)
            throw new ArgumentOutOfRangeException("Attract acceleration must be nonzero positive");
        
        // Switching off first undoes any earlier activation, including a raised coin multiplier,
        // before the new flags are set.
        SwitchOff();
        SwitchOn(pPlayer.GameContext);
        
        _superStrong = pData.SuperStrong;
        _doubleCoin = pData.DoubleCoin;
        
        SwitchOn_Internal(pPlayer, pData.AttractRadius, pAttractAcceleration);
        // Only this overload schedules expiry, which switches the magnet off and destroys it after
        // Duration seconds.
        Invoke("Expire", pData.Duration);
    }

    public void SwitchOn(Player pPlayer, float pAttractRadius, float pAttractAcceleration)
    {
        if (pPlayer == null)
            throw new ArgumentNullException("pPlayer");
        if (pAttractRadius <= 0)
            throw new ArgumentOutOfRangeException("Attract radius must be nonzero positive");
        if (pAttractAcceleration <= 0)
            throw new ArgumentOutOfRangeException("Attract acceleration must be nonzero positive");

        SwitchOff();
        SwitchOn(pPlayer.GameContext);
        
        // This overload never doubles coins or uses the super-strong pull. Because
        // SwitchOn_Internal cancels Expire, it also turns an earlier timed magnet into an untimed
        // one.
        _superStrong = false;
        _doubleCoin = false;
        
        SwitchOn_Internal(pPlayer, pAttractRadius, pAttractAcceleration);
    }
    
    protected virtual void SwitchOn_Internal(Player pPlayer, float pAttractRadius, float pAttractAcceleration)
    {
        CancelInvoke("Expire");
        
        _player = pPlayer;
        _player.Movement.Died += OnPlayerDied;
        
        _attractRadiusSquared = pAttractRadius * pAttractRadius;
        
        // Super-strong upgrades ignore the acceleration passed in and always pull at 240.
        if (_superStrong)
            _attractAcceleration = SuperStrongAttractionAcceleration;
        else
            _attractAcceleration = pAttractAcceleration;
        
        SetEffects(true, false);
        
        if (_doubleCoin)
            pPlayer.PickupCollector.CoinValueMultiplier++;
        
        // Both clips are stopped before playing, so a repeated activation restarts the sounds
        // instead of layering them.
        EVDAFEN.Audio.Stop("magnet_activate");
        EVDAFEN.Audio.Stop("magnet_idle");
        EVDAFEN.Audio.Play("magnet_activate", PickupSound, _myTransform.position);
        EVDAFEN.Audio.Play("magnet_idle", IdleSound, pPlayer.transform, true);
    }

    public override void SwitchOff()
    {
        // Zeroing the radius is what stops Update from attracting coins.
        _attractRadiusSquared = 0;
        
        if (_mySprite != null)
            _mySprite.renderer.enabled = false;
        
        if (_player != null)
        {
            _player.Movement.Died -= OnPlayerDied;
        }
        
        SetEffects(false, false);
        EVDAFEN.Audio.FadeOutAndStop("magnet_idle", 0.1f);
        CancelInvoke("Expire");
        
        // This uses the _player kept from activation. Clearing the flag means a second SwitchOff
        // call does not lower the multiplier twice.
        if (_doubleCoin)
        {
            _player.PickupCollector.CoinValueMultiplier--;
            _doubleCoin = false;
        }
        
        base.SwitchOff();
    }

    protected void Expire()
    {
        SwitchOff();
        Destroy(gameObject);
    }

    protected void OnPlayerDied()
    {
        SwitchOff();
        Destroy(gameObject);
    }

    private void SetEffects(bool pVisible, bool pIsStartup)
    {
        // Particles change only when visibility actually changes, and the end burst plays only
        // when hiding outside startup.
        if (_isTrailVisible != pVisible)
        {
            if (pVisible)
            {
                LoopParticles.Play(true);
                LoopParticles.renderer.enabled = true;
            }
            else
            {
                LoopParticles.Stop(true);
                LoopParticles.renderer.enabled = false;
            }

            _isTrailVisible = pVisible;
            
            if (!pVisible && !pIsStartup)
                EndParticles.Play(true);
        }
    }
    
    #region Static activation methods
    
    public static CoinMagnet Activate(Player pPlayer, CoinMagnet coinMagnetEffectPrefab)
    {
        if (pPlayer == null)
            throw new ArgumentNullException("Player");
        if (coinMagnetEffectPrefab == null)
            throw new ArgumentNullException("CoinMagnetEffectPrefab");

        // An existing child magnet is reused instead of adding a second one, and SwitchOn resets
        // it to medium strength.
        CoinMagnet magnet = pPlayer.GetComponentInChildren<CoinMagnet>();
        if (magnet == null)
        {
            magnet = Instantiate(coinMagnetEffectPrefab) as CoinMagnet;
            magnet.transform.parent = pPlayer.transform;
            magnet.transform.localPosition = Vector3.zero;
        }

        magnet.SwitchOn(pPlayer, MediumAttractionRadius, MediumAttractionAcceleration);
        
        return magnet;
    }

    public static void Deactivate(CoinMagnet _coinMagnet)
    {
        // A magnet with Expire pending was started from upgrade data, so it is left to run until
        // its timer ends.
        if (_coinMagnet != null && !_coinMagnet.IsInvoking("Expire"))
            _coinMagnet.SwitchOff();
    }

    #endregion
}
