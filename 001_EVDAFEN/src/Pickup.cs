/*
 * Base for collectables. ResetAndPlace stores the context, positions the object, fires WasReset,
 * calls OnRestart and applies the locked look. Take checks CanBeTaken, plays sounds, calls
 * OnPickup, parks the object at x 250 and fires Taken. For powerups, Update tracks position, then
 * flashes the object before timing it out and firing Vanished.
 */
using System;
using UnityEngine;

public abstract class Pickup : MonoBehaviour
{
	private const int MaxPickupSounds = 3;
	/// <summary>
	/// Timeout used in place of TimeoutTime while the pickup is locked.
	/// </summary>
	private const float TimeoutTimeLocked = 10;

	public EVDAFEN.Upgrades Type;
	public AudioClip[] PickupSounds;
	
	public ParticleSystem PickupParticlesPrefab;
	public ParticleSystem VanishParticlesPrefab;
	public float TimeoutTime = 10;
	public Transform LockPrefab;

	protected float _collisionRadius;
	protected Transform _myTransform;
	protected bool _hasBeenTaken;
	protected Transform _ghostLock;
	
	private float _creationTime;
	private Vector2 _lastKnownPosition;
	
	// Context of the game we're running in
	protected GameContext _gameContext;
	
	public Action<Pickup> Taken;
	public Action<Pickup> Vanished;
	public Action WasReset;
	
	protected abstract void OnRestart();
	protected abstract void OnPickup(Player pTakingPlayer);
	public abstract int GetLevel();
	
	public GameContext GameContext
	{
		get { return _gameContext; }
	}
	
	public bool HasBeenTaken
	{
		get { return _hasBeenTaken; }
	}
	
	public float Lifetime
	{
		get { return Time.time - _creationTime; }
	}
	
	protected void Awake()
	{
		_myTransform = transform;
	}
	
	public bool HasLockedStyle
	{
		get { return _ghostLock != null; }
		set {
			// Locking pauses the idle squash and the animation and attaches a lock prefab child;
			// unlocking restores them, destroys the lock and resets the scale to one.
			if (value) {
				if (_ghostLock == null) {
					IdleSquashing squash = GetComponent<IdleSquashing>();
					if (squash != null) squash.enabled = false;
					
					tk2dAnimatedSprite anim = GetComponent<tk2dAnimatedSprite>();
					if (anim != null) anim.Pause();
					
					_ghostLock = (Transform) Instantiate(LockPrefab);
					_ghostLock.parent = transform;
					_ghostLock.localPosition = Vector3.zero;
				}
			} else {
				if (_ghostLock != null) {
					IdleSquashing squash = GetComponent<IdleSquashing>();
					if (squash != null) squash.enabled = true;
					
					tk2dAnimatedSprite anim = GetComponent<tk2dAnimatedSprite>();
					if (anim != null) anim.Play();
					
					Destroy(_ghostLock.gameObject);
					_ghostLock = null;
					transform.localScale = Vector3.one;
				}
			}
		}
	}
	
	
	public Vector2 Position
	{
		get { return _lastKnownPosition; }
		// Ignored until Awake has cached the transform.
		set { if (_myTransform != null) {
				_myTransform.localPosition = value;
				_lastKnownPosition = value;
			}
		}
	}
	
	public bool CanBeTaken
	{
		get 
		{
			if (!IsUnlocked)
				return false;
			
			return !_hasBeenTaken;
		}
	}
	
	public virtual bool IsUnlocked
	{
		get { return true; }
	}
	
	public void Take(Player pTakingPlayer)
	{
		if (CanBeTaken)
		{
			// Position is read before RemoveFromGame moves the object, so the burst appears where
			// the pickup was.
			Vector3 pos = _myTransform.position;
			
			if (PickupSounds.Length > 0) {
				PlayPickupSoundFrom(PickupSounds);
			}
			
			OnPickup(pTakingPlayer);
			
			RemoveFromGame();
			
			if (PickupParticlesPrefab != null) {
				ParticleBurstManager.Instance.Burst(PickupParticlesPrefab, pos);
			}
			
			if (Taken != null) {
				Taken(this);
			}
		}
	}
	
	private static int _audioIndex = 0;

	protected void PlayPickupSoundFrom(AudioClip[] pChoices)
	{
		// One static counter shared by all pickups cycles the channels pickup_1, pickup_2,
		// pickup_0 and so on. Each call stops its channel before playing, so only three channel
		// names are ever used.
		_audioIndex = (_audioIndex+1) % MaxPickupSounds;
		EVDAFEN.Audio.Stop("pickup_"+_audioIndex);
		EVDAFEN.Audio.PlayRandom("pickup_"+_audioIndex, pChoices, _myTransform.localPosition);
	}
	
	public void RemoveFromGame()
	{
		_hasBeenTaken = true;
		// Marking it taken stops Update from tracking and timing it out; only x moves, to 250.
		_myTransform.localPosition = new Vector3(250, _myTransform.localPosition.y, _myTransform.localPosition.z);
	}
	
	public void ResetAndPlace(GameContext pContext, Vector2 pPosition, Transform pParent = null)
	{
		_gameContext = pContext;
		_hasBeenTaken = false;
		_myTransform.parent = pParent;
		_myTransform.localPosition = pPosition;
		_lastKnownPosition = pPosition;
		_creationTime = Time.time;

		// WasReset fires after the context and position are set, so listeners such as movement
		// components can read them.
		if (WasReset != null)
		{
			WasReset();
		}
		
		OnRestart();
		
		this.HasLockedStyle = !IsUnlocked;
	}
	
	protected void Start()
	{
		HasLockedStyle = !IsUnlocked;
	}
	
	protected void Update()
	{	
		if (!_hasBeenTaken)
		{
			_lastKnownPosition = _myTransform.localPosition;
			
			if (IsPowerup)
			{
				float timeout = (IsUnlocked ? TimeoutTime : TimeoutTimeLocked);
				
				// The object is removed and Vanished fires once; after that, _hasBeenTaken stops
				// further updates.
				if (Lifetime >= timeout)
				{		
					if (VanishParticlesPrefab != null) {
						ParticleBurstManager.Instance.Burst(VanishParticlesPrefab, _myTransform.position);
					}
					
					RemoveFromGame();

					if (Vanished != null) {
						Vanished(this);
					}
				}
				else if (Lifetime >= timeout - 3)
				{
					// Flashing starts three seconds before the timeout. For example, with a
					// timeout of 10 the object toggles visibility every 1/15 s from 7 s until it
					// is removed at 10 s.
					bool flash = (((int) (Lifetime * 15.0f)) % 2) == 0;
					EVDAFEN.GameObjectUtility.SetVisibleRecursively(transform, flash);
				}
			}
		}
	}
	
	public float CollisionRadius
	{
		get { return _collisionRadius; }
	}
	
	public virtual bool IsPowerup 
	{
		get { return true; }
	}

	protected T GetUpgradeData<T>(T[] pArray) where T : class
	{
		EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
		int levelOfUpgrade = profile.UpgradeInventory.GetLevel<T>();
		// Level 0 means the upgrade is not owned and gives null.
		if (levelOfUpgrade == 0) {
			return null;
		}
		
		int maxLevel = pArray.Length - 1;
		if (maxLevel < 0) {
			throw new Exception("UpgradeData not defined for " + this);
		}

		// Level 1 maps to index 0, and levels past the array reuse the last entry; for example,
		// level 5 with three entries gives index 2.
		levelOfUpgrade = Mathf.Clamp(levelOfUpgrade-1, 0, maxLevel);
		
		return pArray[levelOfUpgrade];
	}

	protected int GetUpgradeLevel<T>() where T : class
	{
		EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
		return profile.UpgradeInventory.GetLevel<T>();
	}
}
