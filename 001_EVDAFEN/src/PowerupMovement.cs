/*
 * Moves a powerup after each reset. It is launched downward and slows down, and once its vertical
 * velocity turns positive it rises while swaying across the tower on a sine wave whose amplitude
 * eases in. It listens to its Pickup's WasReset, Taken and Vanished events to start and stop.
 */
using UnityEngine;

public class PowerupMovement : MonoBehaviour
{
	public ParticleSystem SpawnParticleTrailPrefab;

	private const float HalfTowerWidth = 8.0f;
	private const float MinHorizontalSpeed = 0.75f;
	private const float MaxHorizontalSpeed = 1.5f;
	private const float LaunchDownSpeed = -20;
	
	/// <summary>
	/// Cap on rising speed, indexed by upgrade level clamped to 0–5 and read once in Awake; for
	/// example, level 2 gives 7.8 and level 9 gives 8.
	/// </summary>
	private static float[] VerticalSpeedAtUpgradeLevel = new float[] {
		7f,
		7f,
		7.8f,
		7.8f,
		8f,
		8f
	};
	
	protected Transform _myTransform;
	protected Pickup _myPickup;
	protected ParticleSystem _spawnTrail;
	
	protected bool _isActive = false;
	protected bool _isMovingUpwards = false;
	protected float _horizontalSpeed;
	protected float _sineOffset;
	protected float _moveStartTime;
	protected float _verticalVelocity;
	protected float _verticalSpeed;
	protected Vector2 _startPosition = Vector2.zero;
	
	protected void Awake()
	{
		_myTransform = transform;
		_myPickup = GetComponent<Pickup>();
		if (_myPickup != null)
		{
			_myPickup.WasReset += this.OnPickupReset;
			_myPickup.Vanished += this.OnPickupTakenOrVanished;			
			_myPickup.Taken += this.OnPickupTakenOrVanished;
			_verticalSpeed = VerticalSpeedAtUpgradeLevel[Mathf.Clamp(_myPickup.GetLevel(), 0, VerticalSpeedAtUpgradeLevel.Length-1)];
		};
	}
	
	protected void OnPickupReset()
	{
		if (_spawnTrail == null && SpawnParticleTrailPrefab != null)
		{
			_spawnTrail = (ParticleSystem) Object.Instantiate(SpawnParticleTrailPrefab, _myTransform.position, Quaternion.identity);
			_spawnTrail.transform.parent = _myTransform;
			_spawnTrail.transform.localPosition = Vector3.zero;
		}
		
		if (_spawnTrail != null)
		{
			_spawnTrail.emissionRate = 2.0f;
		}
		
		_isActive = true;
		_isMovingUpwards = false;
		_verticalVelocity = LaunchDownSpeed;
	}
	
	protected void BeginMovingUpwards()
	{
		_isMovingUpwards = true;
		_sineOffset = 0;
		_moveStartTime = Time.time;
		_horizontalSpeed = Random.Range(MinHorizontalSpeed, MaxHorizontalSpeed);
		_startPosition = _myTransform.localPosition;
		
		if (_spawnTrail != null)
		{
			_spawnTrail.emissionRate = 0.5f;
		}
	}
	
	protected void OnPickupTakenOrVanished(Pickup pPickup)
	{
		// Stops Update from moving the object until the next reset.
		_isMovingUpwards = false;
		_isActive = false;
	}
	
	protected void Update()
	{
		if (_isActive)
		{
			// Velocity gains 25 per second up to the level's cap. Starting at -20 it turns
			// positive after 0.8 s, and with a cap of 7.8 it stops growing after about 1.1 s.
			_verticalVelocity = Mathf.Min(_verticalSpeed, _verticalVelocity + 25 * Time.deltaTime);
			
			if (_verticalVelocity > 0 && !_isMovingUpwards)
			{
				BeginMovingUpwards();
			}
			
			if (_isMovingUpwards)
			{
				float timeSinceUp = Time.time - _moveStartTime;
		
				// Sway amplitude grows over the first two seconds. X is set absolutely around 0
				// and spans ±8 units, while y comes from the translation below.
				float amplitudeScale = Mathf.Min(timeSinceUp * 0.5f, 1);
				Vector3 newPos = new Vector3(amplitudeScale * Mathf.Sin(_sineOffset + timeSinceUp * _horizontalSpeed) * HalfTowerWidth,
				                             _myTransform.localPosition.y,
				                             _myTransform.localPosition.z);
			
				_myTransform.localPosition = newPos;
			}
		
			_myTransform.Translate(new Vector3(0, _verticalVelocity * Time.deltaTime, 0));
		}
	}
}
