/*
 * Jetpack variant of ShortcutPower. On switch-on it disables horizontal control and holds movement
 * until the start countdown finishes, zeroes the camera soft offset, freezes and hides the
 * player's sprite, and starts its particles on the next frame. On switch-off it detaches from the
 * player, shows the sprite again, and flies off on its own until it passes x = 30 and destroys
 * itself.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class JetpackPower : ShortcutPower
{
    public tk2dSprite JetpackSprite;
    public ParticleSystem[] JetpackParticles;
    public float SpriteTiltFactor;
    protected Transform _myTransform;
    protected bool _postEffectActive;
    protected Vector2 _velocity;

    protected void Awake()
    {
        _myTransform = transform;
        base.Awake();
    }

    public override void SwitchOn(Player pPlayer, float pHeight, float pSpeed, bool pMediumMagnet, bool pSpawnCoins)
    {
        base.SwitchOn(pPlayer, pHeight, pSpeed, pMediumMagnet, pSpawnCoins);
        _player.Controller.HorizontalControlFactor = 0;
        // Movement stays suppressed until OnCountdownFinished restores control.
        _suppressMovement = true;
        _player.GameContext.TrackingCamera.SoftOffset = 0;
        pPlayer.GameContext.StartCountdownFinished += OnCountdownFinished;
        _player.Movement.IsAnimationFrozen = true;
        _player.Sprite.gameObject.SetVisibleRecursively(false);
        // The particles are started one frame later, with a render queue set on their material.
        uFuga.Instance.DelayToNextFrame(delegate
        {
            foreach (ParticleSystem particles in JetpackParticles)
            {
                particles.renderer.material.renderQueue = 3021;
                particles.Play();
            }
        });
    }

    protected void OnCountdownFinished()
    {
        _suppressMovement = false;
        _player.Controller.HorizontalControlFactor = HorizontalControlFactor;
    }

    public override void SwitchOff()
    {
        _player.GameContext.StartCountdownFinished -= OnCountdownFinished;
        transform.parent = null;
        _postEffectActive = true;
        _player.Sprite.gameObject.SetVisibleRecursively(true);
        base.SwitchOff();
    }

    protected void Update()
    {
        base.Update();
        if (_postEffectActive)
        {
            // Velocity starts at zero and grows by (10, 60) per second, so after one second the
            // jetpack moves at about (10, 60) units per second.
            _velocity.x += 10 * Time.deltaTime;
            _velocity.y += 60 * Time.deltaTime;
            transform.position += (Vector3)_velocity * Time.deltaTime;
            if (_myTransform.position.x > 30)
                Destroy(gameObject);
        }
        else if (!_suppressMovement)
        {
            // Within 10 units of the target height, the camera offset eases toward zero at 30 per
            // second and is clamped at zero; below that it holds SoftOffset.
            if (_player.Movement.Position.y + 10 > _targetHeight)
                _player.GameContext.TrackingCamera.SoftOffset = Mathf.Max(0, _player.GameContext.TrackingCamera.SoftOffset - 30 * Time.deltaTime);
            else
                _player.GameContext.TrackingCamera.SoftOffset = SoftOffset;

            float zAngle = -_player.Controller.HorizontalAxis * SpriteTiltFactor;
            _myTransform.localEulerAngles = new Vector3(0, 0, zAngle);
        }

		// Each frame with time passing, the player's x position shifts by a random amount between
		// -0.12 and 0.12.
		if (_player != null && Time.deltaTime > 0)
			_player.Movement.Position += new Vector2((UnityEngine.Random.value - 0.5f) * 2 * 0.12f, 0);
    }
}
