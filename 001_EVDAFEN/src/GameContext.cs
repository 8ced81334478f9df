using System;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The game being played: its parameters, tower layout, player and generators, the round's
/// counters, and the events of a round.
/// </summary>
public class GameContext : MonoBehaviour
{
	private bool _isPaused;

	public event Action<int> CoinCollected;
	public event Action<int> ComboMultiplierIncreased;
	public event Action GameEnded;
	public event Action GamePrepared;
	public event Action GameStarted;
	public event Action GameStarting;
	public event Action<bool> PauseChanged;
	public event Action PlayerKickedBack;
	public event Action<Power> PowerSwitchedOff;
	public event Action<Power> PowerSwitchedOn;
	public event Action StartCountdownFinished;

	/// <summary>
	/// Parameters of the game that the next PrepareGame sets up.
	/// </summary>
	public GameParameters NextGameParameters { get; set; }

	public GameParameters CurrentGameParameters { get; private set; }

	public Player Player { get; private set; }

	public PickupGenerator PickupGenerator { get; private set; }

	public LevelGenerator LevelGenerator { get; private set; }

	public ITowerLayout TowerLayout { get; private set; }

	public TrackingCamera TrackingCamera { get; private set; }

	public RisingDeathLine RisingDeathLine { get; private set; }

	public StuntManager StuntManager { get; private set; }

	public int CoinsCollectedThisRound { get; private set; }

	public int HighestFloorLevelThisRound { get; private set; }

	public int ScoreThisRound { get; private set; }

	public int ScoreMultiplier { get; private set; }

	public int TreasureCounter { get; set; }

	public bool IsGameOver { get; private set; }

	/// <summary>
	/// Setting a new value raises PauseChanged.
	/// </summary>
	public bool IsPaused
	{
		get { return _isPaused; }
		set
		{
			if (_isPaused == value)
				return;

			_isPaused = value;
			if (PauseChanged != null)
				PauseChanged(_isPaused);
		}
	}

	public bool CanPlayerSee(float pX, float pY)
	{
		throw new NotImplementedException("issue #4");
	}

	public ITowerLayout CreateTowerLayout()
	{
		throw new NotImplementedException("issue #4");
	}

	public void FinishCountdown()
	{
		throw new NotImplementedException("issue #4");
	}

	public Floor GetLowestLivingFloor()
	{
		throw new NotImplementedException("issue #4");
	}

	public bool GetWouldCauseGameRestart(GameParameters pParameters)
	{
		throw new NotImplementedException("issue #4");
	}

	public void OnPowerSwitchedOff(Power pPower)
	{
		if (PowerSwitchedOff != null)
			PowerSwitchedOff(pPower);
	}

	public void OnPowerSwitchedOn(Power pPower)
	{
		if (PowerSwitchedOn != null)
			PowerSwitchedOn(pPower);
	}

	public void PrepareGame(GameParameters pParameters)
	{
		throw new NotImplementedException("issue #4");
	}

	public void DeactivateCoinPattern(PowerupSpecialCoinPattern pPattern)
	{
		throw new NotImplementedException("issue #4");
	}
}
