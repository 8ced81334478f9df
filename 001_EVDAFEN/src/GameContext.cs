using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The game being played: its parameters, tower layout, player and generators, the round's
/// counters, and the events of a round. A round is prepared (PrepareGame), started (StartGame), let go
/// when the countdown finishes (FinishCountdown) and ends when the player falls under the death line;
/// then its results go to the profile and the menu moves on to the cash-in or postgame state.
/// </summary>
public class GameContext : MonoBehaviour
{
	private const int PointsPerFloor = 10;
	private const float RocketSpeed = 150f;
	private const float PatternCoinVanishTime = 2f;
	private const float CoinLogInterval = 1f;
	// The stats screen has texts for speeds 1 to 10.
	private const int SpeedRecordCount = 10;

	public MenuStateCollection MenuStateCollection;
	public Player Player;
	public PickupGenerator PickupGenerator;
	public LevelGenerator LevelGenerator;
	public TrackingCamera TrackingCamera;
	public RisingDeathLine RisingDeathLine;
	public StuntManager StuntManager;

	private bool _isPaused;
	private bool _hasStarted;
	private bool _isCountdownFinished;
	private int _kickbacksLeft;
	private int _doubleCoinBoosters;
	private int _rewardTokensThisRound;
	private int _powerupsThisRound;
	private int _numberOfCombos;
	private int _topCombo;
	private int _lastLandedLevel;
	private int _streakFloors;
	private int _streakLength;
	private int _loggedCoins;
	private float _nextCoinLogTime;
	private bool _hasSpecialCoinPattern;
	private LinkedListNode<CoinPickup> _lastCoinBeforePattern;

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

	public ITowerLayout TowerLayout { get; private set; }

	public int CoinsCollectedThisRound { get; private set; }

	public int HighestFloorLevelThisRound { get; private set; }

	public int ScoreThisRound { get; private set; }

	/// <summary>
	/// Floor points are multiplied by it; every combo raises it by one.
	/// </summary>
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

	protected void Awake()
	{
		ScoreMultiplier = 1;
		PlayerMovement movement = Player.GetComponent<PlayerMovement>();
		movement.LandedOnFloor += OnLandedOnFloor;
		movement.ComboFinished += OnComboEnded;
		movement.ComboFailed += OnComboEnded;
		PlayerPickupCollector collector = Player.GetComponent<PlayerPickupCollector>();
		collector.CollectedCoin += OnCoinCollected;
		collector.CollectedRewardToken += OnRewardTokenCollected;
		collector.CollectedPowerup += OnPowerupCollected;
		StuntManager.StuntCompleted += OnStuntCompleted;
		RisingDeathLine.SpeedIncreased += OnDeathLineSpeedIncreased;
	}

	public bool CanPlayerSee(float pX, float pY)
	{
		Vector3 center = TrackingCamera.transform.position;
		float halfHeight = TrackingCamera.ViewHalfHeight;
		return Mathf.Abs(pY - center.y) <= halfHeight && Mathf.Abs(pX - center.x) <= halfHeight * Screen.width / Screen.height;
	}

	/// <summary>
	/// A new layout of the class the branding names (the arcade layout when it names none), from the
	/// profile's start floor.
	/// </summary>
	public ITowerLayout CreateTowerLayout()
	{
		ITowerLayout layout;
		string className = BrandingManifest<IcyTowerBranding>.Instance.TowerLayoutClass;
		Type type = string.IsNullOrEmpty(className) ? null : typeof(ITowerLayout).Assembly.GetType(className);
		if (type != null && typeof(ITowerLayout).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
		{
			layout = (ITowerLayout)Activator.CreateInstance(type);
		}
		else
		{
			layout = new ArcadeModeTowerLayout();
		}
		layout.StartFloor = PlayerProfileRegistry.Instance.ActiveProfile.StartFloor;
		return layout;
	}

	/// <summary>
	/// Sets up a round: the tower from the layout, the pickups, death line and camera, the counters, and the
	/// player on the start floor, still frozen.
	/// </summary>
	public void PrepareGame(GameParameters pParameters)
	{
		if (pParameters == null)
		{
			throw new ArgumentNullException("pParameters");
		}
		CancelInvoke("EndRound");
		CurrentGameParameters = pParameters;
		TowerLayout = pParameters.TowerLayout;
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		profile.GameplaySettings.Update();

		_hasStarted = false;
		_isCountdownFinished = false;
		IsGameOver = false;
		IsPaused = false;
		CoinsCollectedThisRound = 0;
		ScoreThisRound = 0;
		ScoreMultiplier = 1;
		HighestFloorLevelThisRound = TowerLayout.StartFloor;
		TreasureCounter = 0;
		_kickbacksLeft = 0;
		_doubleCoinBoosters = 0;
		_rewardTokensThisRound = 0;
		_powerupsThisRound = 0;
		_numberOfCombos = 0;
		_topCombo = 0;
		_lastLandedLevel = TowerLayout.StartFloor;
		_streakLength = 0;
		_loggedCoins = 0;
		_nextCoinLogTime = 0f;
		_hasSpecialCoinPattern = false;

		PlayerMovement movement = Player.Movement;
		movement.enabled = true;
		movement.IsMovementFrozen = false;
		movement.IsJumpFrozen = true;
		movement.IsAnimationFrozen = false;
		movement.HasGravity = true;
		movement.Reset();
		PlayerController controller = Player.Controller;
		controller.enabled = true;
		controller.IsControlFrozen = true;
		controller.HorizontalControlFactor = 1f;
		controller.UseTouchInput = profile.UseTouchControl;
		controller.StopSimulatingInput();

		LevelGenerator.Restart(TowerLayout);
		PickupGenerator.Restart(TowerLayout);
		PickupGenerator.IsExtraPowerupSpawningEnabled = false;
		RisingDeathLine.Restart(TowerLayout.GetHeightAtFloorLevel(TowerLayout.StartFloor, false));
		StuntManager.IsEnabled = TowerLayout.IsStuntManagerEnabled;

		Floor startFloor = GetLowestLivingFloor();
		if (startFloor != null)
		{
			movement.PlaceOnFloor(startFloor);
		}
		Player.Sprite.LoadSettingsFromProfile();
		TrackingCamera.SoftOffset = 0f;
		TrackingCamera.SnapToPlayer();

		if (GamePrepared != null)
		{
			GamePrepared();
		}
	}

	/// <summary>
	/// Starts the prepared round (a new one when the last is over): stunts, countdown, pickups and boosters.
	/// </summary>
	public void StartGame()
	{
		if (IsGameOver)
		{
			PrepareGame(NextGameParameters ?? new GameParameters(CreateTowerLayout()));
		}
		else if (_hasStarted)
		{
			return;
		}
		_hasStarted = true;

		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		profile.Stats.SessionsStarted++;
		profile.SecondLastPlayedGameStarted = profile.LastPlayedGameStarted;
		profile.LastPlayedGameStarted = DateTime.Now;

		Debug.Log("Round: started on floor " + TowerLayout.StartFloor);
		if (GameStarting != null)
		{
			GameStarting();
		}
		if (GameStarted != null)
		{
			GameStarted();
		}
		ApplyBoosters();
		PlayerProfileRegistry.Instance.SaveProfiles();
	}

	/// <summary>
	/// The countdown is over: the player may move and the death line rises.
	/// </summary>
	public void FinishCountdown()
	{
		if (!_hasStarted || IsGameOver)
		{
			return;
		}
		_isCountdownFinished = true;
		Player.Controller.IsControlFrozen = false;
		Player.Movement.IsJumpFrozen = false;
		Debug.Log("Round: go");
		RisingDeathLine.StartRising(PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings.CollapseTime);
		if (StartCountdownFinished != null)
		{
			StartCountdownFinished();
		}
	}

	public Floor GetLowestLivingFloor()
	{
		foreach (Floor floor in LevelGenerator.Floors)
		{
			if (floor.IsInPlay && !floor.IsDisintegrated)
			{
				return floor;
			}
		}
		return null;
	}

	/// <summary>
	/// Whether pParameters need a new PrepareGame: after a round has started, or for another layout class,
	/// start floor or set of boosters.
	/// </summary>
	public bool GetWouldCauseGameRestart(GameParameters pParameters)
	{
		if (CurrentGameParameters == null || _hasStarted || IsGameOver)
		{
			return true;
		}
		if (pParameters == CurrentGameParameters)
		{
			return false;
		}
		return pParameters.TowerLayout.GetType() != TowerLayout.GetType()
			|| pParameters.TowerLayout.StartFloor != TowerLayout.StartFloor
			|| !new HashSet<string>(pParameters.EnabledBoosters).SetEquals(CurrentGameParameters.EnabledBoosters);
	}

	public void OnPowerSwitchedOff(Power pPower)
	{
		if (PowerSwitchedOff != null)
			PowerSwitchedOff(pPower);
	}

	public void OnPowerSwitchedOn(Power pPower)
	{
		if (pPower is WallWalkingPower)
		{
			_hasSpecialCoinPattern = true;
			_lastCoinBeforePattern = PickupGenerator.CoinPickups.Last;
		}
		if (PowerSwitchedOn != null)
			PowerSwitchedOn(pPower);
	}

	/// <summary>
	/// The coins a power laid out since it switched on, still untaken above the player, vanish.
	/// </summary>
	public void DeactivateCoinPattern(PowerupSpecialCoinPattern pPattern)
	{
		if (!_hasSpecialCoinPattern)
		{
			return;
		}
		_hasSpecialCoinPattern = false;
		LinkedListNode<CoinPickup> node = _lastCoinBeforePattern != null && _lastCoinBeforePattern.List != null
			? _lastCoinBeforePattern.Next : PickupGenerator.CoinPickups.First;
		for (; node != null; node = node.Next)
		{
			if (node.Value.CanBeTaken && node.Value.Position.y > Player.Movement.Position.y)
			{
				node.Value.VanishAfterSeconds(PatternCoinVanishTime);
			}
		}
	}

	protected void Update()
	{
		if (!_hasStarted || IsGameOver || IsPaused)
		{
			return;
		}
		// The coin count at most once a second, not for every coin of a row.
		if (CoinsCollectedThisRound != _loggedCoins && Time.time >= _nextCoinLogTime)
		{
			_loggedCoins = CoinsCollectedThisRound;
			_nextCoinLogTime = Time.time + CoinLogInterval;
			Debug.Log("Round: coins " + CoinsCollectedThisRound);
		}
		if (_isCountdownFinished && Player.Movement.Position.y < RisingDeathLine.Height)
		{
			if (_kickbacksLeft > 0)
			{
				KickBack();
			}
			else
			{
				IsGameOver = true;
				RisingDeathLine.Stop();
				Debug.Log("Round: fell out of play");
				Invoke("EndRound", Player.Movement.FallToDeath());
			}
		}
	}

	private void KickBack()
	{
		_kickbacksLeft--;
		// Up from just above the line, as high as the highest jump goes.
		PlayerMovement movement = Player.Movement;
		movement.Position = new Vector2(movement.Position.x, RisingDeathLine.Height + 0.5f);
		movement.Velocity = new Vector2(movement.Velocity.x, movement.MaximumHorizontalSpeed * movement.JumpHorizontalContribution);
		TrackingCamera.Shake(0.5f, 0.3f);
		Debug.Log("Round: kicked back up");
		if (PlayerKickedBack != null)
		{
			PlayerKickedBack();
		}
	}

	// After the fall: results to the profile, GameEnded, save, and on to the next menu state.
	private void EndRound()
	{
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		profile.RoundCompleted(HighestFloorLevelThisRound, ScoreThisRound, _topCombo, CoinsCollectedThisRound);
		profile.GiveCoins(CoinsCollectedThisRound);
		profile.Stats.FloorsClimbed += Mathf.Max(0, HighestFloorLevelThisRound - TowerLayout.StartFloor);
		Player.PickupCollector.CoinValueMultiplier -= _doubleCoinBoosters;
		_doubleCoinBoosters = 0;

		if (GameEnded != null)
		{
			GameEnded();
		}

		GameResults results = new GameResults
		{
			CompletedStunts = StuntManager.HasCompletedStunts,
			NumberOfCombos = _numberOfCombos,
			Score = ScoreThisRound,
			Floor = HighestFloorLevelThisRound,
			CoinsCollected = CoinsCollectedThisRound,
			RewardTokensCollected = _rewardTokensThisRound
		};
		PlayerProfileRegistry.Instance.SaveProfiles();
		Debug.Log(string.Format("Round: over, floor {0}, score {1}, coins {2}", results.Floor, results.Score, results.CoinsCollected));

		string nextState = results.RewardTokensCollected > 0 ? "RewardTokenCashin" : results.CompletedStunts ? "StuntCashin" : "Postgame";
		if (MenuStateCollection != null)
		{
			MenuStateCollection.SwitchToState(nextState, new PostGameParameters { Results = results });
		}
	}

	private void ApplyBoosters()
	{
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		foreach (string boosterId in CurrentGameParameters.EnabledBoosters)
		{
			BoosterMetadata booster = ScriptableDatabase<BoosterDatabase>.Instance.GetBooster(boosterId);
			if (booster == null)
			{
				continue;
			}
			Debug.Log("Round: booster " + boosterId);
			switch (booster.IngameEffect)
			{
				case BoosterGameplayEffect.Kickback:
					_kickbacksLeft++;
					stats.BoosterUsesKickback++;
					break;
				case BoosterGameplayEffect.Rocket:
					LaunchRocket(boosterId);
					stats.BoosterUsesRocket++;
					break;
				case BoosterGameplayEffect.DoubleCoins:
					Player.PickupCollector.CoinValueMultiplier++;
					_doubleCoinBoosters++;
					stats.BoosterUsesDoubleCoins++;
					break;
				case BoosterGameplayEffect.Coinucopia:
					PickupGenerator.CoinFormationSpawnFrequency = 2f;
					stats.BoosterUsesCoinucopia++;
					break;
				case BoosterGameplayEffect.PowerShower:
					PickupGenerator.IsExtraPowerupSpawningEnabled = true;
					stats.BoosterUsesPowerShower++;
					break;
				case BoosterGameplayEffect.QuickFix:
					stats.BoosterUsesQuickFix++;
					break;
			}
		}
	}

	// The rocket flies as many floors as its booster's id says ("Shortcut250": 250); it lifts off at "Go".
	private void LaunchRocket(string pBoosterId)
	{
		ShortcutPower prefab = BrandingManifest<IcyTowerBranding>.Instance.RocketBoosterPrefab;
		if (prefab == null)
		{
			return;
		}
		int floors;
		if (!int.TryParse(new string(Array.FindAll(pBoosterId.ToCharArray(), char.IsDigit)), out floors))
		{
			floors = TowerLayout.MilestoneFloorSpacing;
		}
		ShortcutPower rocket = (ShortcutPower)Instantiate(prefab);
		rocket.RemoveCollidingPowerFromPlayer(Player);
		rocket.SwitchOn(Player, floors, RocketSpeed, false, true);
	}

	private void OnLandedOnFloor(Floor pFloor)
	{
		if (!_hasStarted || IsGameOver)
		{
			return;
		}
		int level = pFloor.OriginalLevel;
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		stats.HighestFall = Mathf.Max(stats.HighestFall, _lastLandedLevel - level);
		UpdateJumpStreak(level - _lastLandedLevel);
		_lastLandedLevel = level;
		UpdateSpeedRecord();
		if (level > HighestFloorLevelThisRound)
		{
			ScoreThisRound += (level - HighestFloorLevelThisRound) * PointsPerFloor * ScoreMultiplier;
			HighestFloorLevelThisRound = level;
			Debug.Log("Round: floor " + level + ", score " + ScoreThisRound);
		}
	}

	// Jumps in a row of the same number of floors (1, 2, 3, or 4 and more) count for the streak records.
	private void UpdateJumpStreak(int pFloors)
	{
		int floors = Mathf.Min(pFloors, 4);
		_streakLength = floors == _streakFloors ? _streakLength + 1 : 1;
		_streakFloors = floors;
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		switch (floors)
		{
			case 1:
				stats.LongestJumpStreakSingle = Mathf.Max(stats.LongestJumpStreakSingle, _streakLength);
				break;
			case 2:
				stats.LongestJumpStreakDouble = Mathf.Max(stats.LongestJumpStreakDouble, _streakLength);
				break;
			case 3:
				stats.LongestJumpStreakTriple = Mathf.Max(stats.LongestJumpStreakTriple, _streakLength);
				break;
			case 4:
				stats.LongestJumpStreakQuadruple = Mathf.Max(stats.LongestJumpStreakQuadruple, _streakLength);
				break;
		}
	}

	// The floor last landed on counts for the record of the death line's current speed (1 before any speed-up).
	private void UpdateSpeedRecord()
	{
		int speed = RisingDeathLine.SpeedIncreases + 1;
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		if (speed <= SpeedRecordCount && _lastLandedLevel > stats.GetHighestFloorOnSpeedupRecord(speed))
		{
			stats.SetHighestFloorOnSpeedupRecord(speed, _lastLandedLevel);
		}
	}

	private void OnDeathLineSpeedIncreased()
	{
		if (_hasStarted && !IsGameOver)
		{
			UpdateSpeedRecord();
		}
	}

	// A combo is two or more multi-floor jumps in a row: its floors squared as points, and a higher multiplier.
	private void OnComboEnded(int pJumps, int pFloors)
	{
		if (!_hasStarted || pJumps < 2)
		{
			return;
		}
		_numberOfCombos++;
		_topCombo = Mathf.Max(_topCombo, pFloors);
		ScoreThisRound += pFloors * pFloors;
		ScoreMultiplier++;
		Debug.Log("Round: combo of " + pFloors + " floors, multiplier x" + ScoreMultiplier);
		if (ComboMultiplierIncreased != null)
		{
			ComboMultiplierIncreased(ScoreMultiplier);
		}
	}

	private void OnCoinCollected(int pValue)
	{
		CoinsCollectedThisRound += pValue;
		if (CoinCollected != null)
		{
			CoinCollected(pValue);
		}
	}

	private void OnRewardTokenCollected()
	{
		_rewardTokensThisRound++;
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		stats.RewardTokensPickedUp++;
		stats.RewardTokensPickedUpSingleGame = Mathf.Max(stats.RewardTokensPickedUpSingleGame, _rewardTokensThisRound);
		Debug.Log("Round: reward token");
	}

	private void OnPowerupCollected(Upgrades pType)
	{
		if (pType == Upgrades.None)
		{
			return;
		}
		_powerupsThisRound++;
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		stats.PowerupsPickedUp++;
		stats.PowerupsPickedUpSingleGame = Mathf.Max(stats.PowerupsPickedUpSingleGame, _powerupsThisRound);
		Debug.Log("Round: picked up " + pType);
	}

	private void OnStuntCompleted(Stunt pStunt)
	{
		Debug.Log("Round: stunt completed: " + pStunt.GetFormattedName());
	}
}
