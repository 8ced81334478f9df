/*
 * Moves a reward token upward from where it was reset, swaying around its start x, and slows it
 * once it is well above the player. Reset, Taken and Vanished events from the Pickup on the same
 * object start and stop it.
 */
using UnityEngine;

public class RewardTokenMovement : MonoBehaviour
{
	public ParticleSystem SpawnParticleTrailPrefab;
	
	public float Amplitude;
	public float VerticalSpeed;
	public float VerticalSpeedMaximum;
	public float HorizontalSpeed;
	
	protected Transform _myTransform;
	protected Pickup _myPickup;
	protected ParticleSystem _spawnTrail;
	
	protected float _actualVerticalSpeed;
	protected bool _isActive = false;
	protected float _startTime;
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
		
		_isActive = true;
        _startTime = Time.time;
		_startPosition = _myTransform.localPosition;
		// Starts at the maximum speed, which Update later brakes.
		_actualVerticalSpeed = VerticalSpeedMaximum;
	}
	
	protected void OnPickupTakenOrVanished(Pickup pPickup)
	{
		_isActive = false;
	}
	
	protected void Update()
	{
		if (_isActive)
		{
			float timeSinceUp = Time.time - _startTime;
			// Sway reaches its full Amplitude after two seconds.
			float amplitudeScale = Mathf.Min(timeSinceUp * 0.5f, 1);
			// Relies on the Pickup's GameContext, which ResetAndPlace assigns before firing
			// WasReset.
			Vector2 playerPos = _myPickup.GameContext.Player.Movement.Position;
			
			_myTransform.localPosition = new Vector3(_startPosition.x + amplitudeScale * Mathf.Sin(timeSinceUp * HorizontalSpeed) * Amplitude,
			                                         _myTransform.localPosition.y + _actualVerticalSpeed * Time.deltaTime,
			                                         _myTransform.localPosition.z);
			
			// More than 9 units above the player, speed drops by 60 per second but never below
			// VerticalSpeed; for example, going from 20 to 8 takes 0.2 s.
			if(_myTransform.localPosition.y > playerPos.y + 9) {
				_actualVerticalSpeed = Mathf.Max(VerticalSpeed, _actualVerticalSpeed - 60*Time.deltaTime);
			}

		}
	}
}
