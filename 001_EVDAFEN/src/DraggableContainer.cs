using UnityEngine;

/// <summary>
/// A container the player drags vertically with a finger: it follows the finger, its offset from where it
/// rests staying between 0 and MaximumOffset.
/// </summary>
public class DraggableContainer : MonoBehaviour
{
	/// <summary>
	/// Maps the finger's screen position into the world; without it a pixel is a world unit.
	/// </summary>
	public Camera ViewCamera;

	private float _restY;
	private bool _isDragging;
	private float _lastFingerY;

	public float MaximumOffset { get; set; }

	private void Awake()
	{
		_restY = transform.localPosition.y;
	}

	private void OnDisable()
	{
		_isDragging = false;
	}

	private void Update()
	{
		if (Input.touchCount == 0)
		{
			_isDragging = false;
			return;
		}

		Touch touch = Input.GetTouch(0);
		float fingerY = ViewCamera != null ? ViewCamera.ScreenToWorldPoint(touch.position).y : touch.position.y;
		if (_isDragging)
		{
			float offset = transform.localPosition.y - _restY + fingerY - _lastFingerY;
			offset = Mathf.Clamp(offset, Mathf.Min(0f, MaximumOffset), Mathf.Max(0f, MaximumOffset));
			transform.localPosition = new Vector3(transform.localPosition.x, _restY + offset, transform.localPosition.z);
		}
		_isDragging = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
		_lastFingerY = fingerY;
	}
}
