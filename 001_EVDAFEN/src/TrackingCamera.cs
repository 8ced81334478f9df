using UnityEngine;

/// <summary>
/// The game camera: follows the player up the tower, with extra offsets and a shake.
/// </summary>
public class TrackingCamera : MonoBehaviour
{
	public GameContext GameContext;

	/// <summary>
	/// How far above the player the camera looks.
	/// </summary>
	public float PlayerOffset = 4f;

	public float FollowSpeed = 4f;

	private float _height;
	private float _shakeDuration;
	private float _shakeTimer;
	private float _shakeStrength;

	/// <summary>
	/// Extra height a power asks for (e.g. to see further ahead while flying).
	/// </summary>
	public float SoftOffset { get; set; }

	/// <summary>
	/// Extra height while a menu is in front of the game.
	/// </summary>
	public float MenuOffset { get; set; }

	/// <summary>
	/// Half the height of the view in world units.
	/// </summary>
	public float ViewHalfHeight
	{
		get { return camera != null ? camera.orthographicSize : 16f; }
	}

	/// <summary>
	/// Shakes the camera for pDuration seconds, by up to pStrength world units, instead of any shake before.
	/// </summary>
	public void Shake(float pDuration, float pStrength)
	{
		_shakeDuration = _shakeTimer = pDuration;
		_shakeStrength = pStrength;
	}

	/// <summary>
	/// Puts the camera on the player at once, without a shake.
	/// </summary>
	public void SnapToPlayer()
	{
		_height = TargetHeight;
		_shakeTimer = 0f;
		LateUpdate();
	}

	private float TargetHeight
	{
		get { return GameContext.Player.Movement.Position.y + PlayerOffset + SoftOffset; }
	}

	protected void LateUpdate()
	{
		_height = Mathf.Lerp(_height, TargetHeight, Mathf.Clamp01(FollowSpeed * Time.deltaTime));
		Vector2 shake = Vector2.zero;
		if (_shakeTimer > 0f)
		{
			_shakeTimer -= Time.deltaTime;
			shake = new Vector2(Random.value - 0.5f, Random.value - 0.5f) * 2f * _shakeStrength * Mathf.Clamp01(_shakeTimer / _shakeDuration);
		}
		transform.localPosition = new Vector3(shake.x, _height + MenuOffset + shake.y, transform.localPosition.z);
	}
}
