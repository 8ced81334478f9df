/*
 * Coin collectable built on Pickup. ResetAndPlace picks the definition for a coin type, and the
 * base reset then calls OnRestart, which restarts the idle clip at an offset based on position.
 * Each frame Update either pulls the coin toward a magnet target set by AttractTowards or counts
 * down a vanish timer. Coins are not powerups, so the base timeout never applies to them.
 */
using UnityEngine;

public sealed class CoinPickup : Pickup
{
	public TrailRenderer MagnetAttractTrail;
	public CoinDefinition[] Definitions;
	
	private CoinDefinition _definition;
	private Transform _attractTarget;
	private float _attractAcceleration = 120.0f;
	private float _attractSpeed;
	private float _vanishTimer;
	
	private tk2dAnimatedSprite _sprite;
	
	
	public CoinDefinition Definition
	{
		get { return _definition; }
	}
		
	private void Awake()
	{
		base.Awake();
		
		_collisionRadius = 1;
	}
	
	protected override void OnPickup(Player pTakingPlayer)
	{
		int value = _definition.Value;
		
		PlayPickupSoundFrom(_definition.PickupSounds);
		pTakingPlayer.PickupCollector.OnCoinCollected(value);
		
		GetSprite().animationSpeed = 1;
		GetSprite().Stop();
		
		HideMagnetEffect();
	}
	
	public void ResetAndPlace(GameContext pContext, Vector2 pPosition, Transform pParent, CoinType pType)
	{
		// If no definition matches pType, the previous definition is kept.
		foreach (CoinDefinition definition in this.Definitions) {
			if (definition.Type == pType) {
				_definition = definition;
				break;
			}
		}
		
		// With the timer cleared, the coin stays until VanishAfterSeconds is called again.
		_vanishTimer = 0;
		
		GetSprite().Play();
		
		ResetAndPlace(pContext, pPosition, pParent);
	}
	
	public void VanishAfterSeconds(float pTime)
	{
		_vanishTimer = pTime;
	}
	
	public override int GetLevel()
	{
		return 1;
	}
	
	protected override void OnRestart()
	{
		_attractTarget = null;
		_attractSpeed = 0;
		
		HideMagnetEffect();
		
		tk2dAnimatedSprite sprite = GetSprite();
		
		// play them out of sync, based on position
		if (sprite != null && _definition != null) {
			Vector3 pos = transform.localPosition;
			int clipId = sprite.GetClipIdByName(Definition.Clip);
			tk2dSpriteAnimationClip clip = sprite.anim.clips[clipId];
			float length = clip.frames.Length / clip.fps;
			// Offset into the clip comes from position so neighbouring coins animate out of step.
			// For example, a 0.5 s clip at x 10, y 0 gives -0.33, which % leaves negative, and the
			// loop lifts it to 0.17.
			float t = (pos.y*0.033f - pos.x*0.033f) % length;
			while (t<0) t += length;
			sprite.Play(clipId, t);
		}
		
	}
	
	public override bool IsPowerup
	{
		get { return false; }
	}
	
	private void Start()
	{
		base.Start();
	
		OnRestart();
	}
	
	private void Update()
	{
		base.Update();
		
		if (CanBeTaken)
		{
			if (_attractTarget != null)
			{
				_attractSpeed += Time.deltaTime * _attractAcceleration;
				
				Vector3 attractVector = (_attractTarget.position - _myTransform.position);
				// Speed grows by the acceleration each second, and the step is capped at the
				// remaining distance so the coin never overshoots. For example, acceleration 120
				// after 0.5 s gives 60 units/s, which is 1 unit per frame at 60 fps.
				_myTransform.position += attractVector.normalized * Mathf.Min(attractVector.magnitude, _attractSpeed * Time.deltaTime);
			}
			else if (_vanishTimer > 0)
			{
				// The countdown runs only while no magnet is pulling the coin.
				_vanishTimer -= Time.deltaTime;
				// Once the timer passes zero, the coin is marked taken and parked at x 1000.
				// Before that, in the last 1.5 s the renderer blinks, toggling every 1/15 s of
				// real time.
				if (_vanishTimer < 0) {
					_hasBeenTaken = true;
					_myTransform.position = new Vector3(1000, 0, 0);
				}
				else renderer.enabled = (_vanishTimer > 1.5f || ((int)(Time.realtimeSinceStartup * 15) & 1) != 0);
			}
		}
		else
		{
			_attractTarget = null;
		}
	}
	
	public bool IsAttracting
	{
		get { return _attractTarget != null; }
	}
	
	public void AttractTowards(Transform pTarget, float pAttractAcceleration)
	{
		if (_attractTarget != pTarget && CanBeTaken)
		{
			_attractTarget = pTarget;
			_attractSpeed = 0;
			_attractAcceleration = pAttractAcceleration;
			
			if (MagnetAttractTrail != null)
			{
				MagnetAttractTrail.time = 0.3f;
                MagnetAttractTrail.GetComponent<ParticleSystem>().enableEmission = true;
			}
			
			// Animation runs faster while attracted; OnPickup sets it back to 1.
			gameObject.GetComponent<tk2dAnimatedSprite>().animationSpeed = 3;
		}
	}
	
	private void HideMagnetEffect()
	{
		if (MagnetAttractTrail != null)
		{
			MagnetAttractTrail.time = 0;
            MagnetAttractTrail.GetComponent<ParticleSystem>().enableEmission = false;
		}
	}
	
	private tk2dAnimatedSprite GetSprite()
	{
		if (_sprite == null) {
			_sprite = gameObject.GetComponent<tk2dAnimatedSprite>();
		}
		return _sprite;
	}
}
