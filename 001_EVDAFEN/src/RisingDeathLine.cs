using System;
using UnityEngine;

/// <summary>
/// The line below the player that rises ever faster; falling under it ends the game. It starts below the
/// start floor, rises once the countdown is over and speeds up every collapse time.
/// </summary>
public class RisingDeathLine : MonoBehaviour
{
	public GameContext GameContext;

	/// <summary>
	/// Where the line waits, below the start floor.
	/// </summary>
	public float StartDepth = 10f;

	public float StartSpeed = 1f;

	public float SpeedIncrease = 1.5f;

	/// <summary>
	/// The line never lags further than this below the player.
	/// </summary>
	public float MaximumDistanceBelowPlayer = 40f;

	/// <summary>
	/// For how long before a speed increase SpeedIncreaseImminent is raised.
	/// </summary>
	public float WarningTime = 3f;

	private float _collapseTime;
	private float _timeToIncrease;

	/// <summary>
	/// Raised while a speed increase is coming, with the seconds left until it.
	/// </summary>
	public event Action<float> SpeedIncreaseImminent;

	public event Action SpeedIncreased;

	public event Action StartedRising;

	public float Height { get; private set; }

	public float Speed { get; private set; }

	public bool IsRising { get; private set; }

	/// <summary>
	/// How often the line has sped up this round.
	/// </summary>
	public int SpeedIncreases { get; private set; }

	/// <summary>
	/// Puts the line below the floor at pStartHeight, not rising.
	/// </summary>
	public void Restart(float pStartHeight)
	{
		Height = pStartHeight - StartDepth;
		Speed = 0f;
		IsRising = false;
		SpeedIncreases = 0;
		transform.localPosition = new Vector3(0f, Height, 0f);
	}

	/// <summary>
	/// Starts rising; the speed goes up every pCollapseTime seconds.
	/// </summary>
	public void StartRising(float pCollapseTime)
	{
		_collapseTime = Mathf.Max(pCollapseTime, 1f);
		_timeToIncrease = _collapseTime;
		Speed = StartSpeed;
		IsRising = true;
		Debug.Log("Round: the tower starts to collapse");
		if (StartedRising != null)
		{
			StartedRising();
		}
	}

	public void Stop()
	{
		IsRising = false;
	}

	protected void Update()
	{
		if (!IsRising || GameContext.IsPaused)
		{
			return;
		}

		Height = Mathf.Max(Height + Speed * Time.deltaTime, GameContext.Player.Movement.Position.y - MaximumDistanceBelowPlayer);
		transform.localPosition = new Vector3(0f, Height, 0f);

		_timeToIncrease -= Time.deltaTime;
		if (_timeToIncrease <= 0f)
		{
			_timeToIncrease += _collapseTime;
			Speed += SpeedIncrease;
			SpeedIncreases++;
			Debug.Log("Round: the death line speeds up (speed " + (SpeedIncreases + 1) + ")");
			if (SpeedIncreased != null)
			{
				SpeedIncreased();
			}
		}
		else if (_timeToIncrease <= WarningTime && SpeedIncreaseImminent != null)
		{
			SpeedIncreaseImminent(_timeToIncrease);
		}
	}
}
