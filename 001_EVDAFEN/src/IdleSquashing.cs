using UnityEngine;

/// <summary>
/// Idle squash animation of a pickup: it squashes and stretches in turn; pickups switch it off while they are locked.
/// </summary>
public class IdleSquashing : MonoBehaviour
{
	public float Amount = 0.08f;
	public float Speed = 6f;

	private float _time;

	protected void Update()
	{
		_time += Time.deltaTime;
		float squash = Mathf.Sin(_time * Speed) * Amount;
		transform.localScale = new Vector3(1f + squash, 1f - squash, 1f);
	}
}
