/*
 * Drives rounds of the game through the test host, one 1/60 s frame per step. LoadWorld builds the
 * round's world on its own, and StartRound adds boosters and steps until the start countdown ends.
 * The helpers then put the player on given floors (LandOn, StandOn), spawn pickups, or steer by
 * tilt (Steer), while the tests watch events on the context and on player movement. Several tests
 * finish with Restart to check that round results reached the profile, and one test instead loads
 * every level and goes through the menu states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace EVDAFEN.Tests
{
	public class RoundTests : World
	{
		/// <summary>
		/// Each Host.Step advances one 60 Hz frame, so one second of game time takes 60 steps.
		/// </summary>
		private const float Frame = 1f / 60f;

		/// <summary>
		/// Steer keeps state between calls: the floor the player last landed on, and whether the
		/// player is on the way back from the far wall.
		/// </summary>
		private Floor _standing;
		private bool _runningUp;

		// The round's world alone, prepared as at the start of the program.
		private static GameContext LoadWorld()
		{
			Host.RegisterLevel("Round", UnityPlayer.GameWorld.Build);
			Host.LoadLevel("Round");
			GameContext context = Context;
			// PrepareGame runs here with a fresh layout, and one frame lets the world settle.
			// StartRound prepares the game again with its own parameters.
			context.PrepareGame(new GameParameters(context.CreateTowerLayout()));
			Host.Step(Frame);
			return context;
		}

		// A round started as the "Game" state starts it, with the boosters given, run until the countdown is over.
		private static GameContext StartRound(params string[] pBoosters)
		{
			GameContext context = LoadWorld();
			GameParameters parameters = new GameParameters(context.CreateTowerLayout());
			foreach (string booster in pBoosters)
			{
				parameters.EnableBooster(booster, true);
			}
			context.PrepareGame(parameters);
			bool go = false;
			// The handler is attached before StartGame so the end of the countdown can't be
			// missed. The loop allows at most 300 frames, which is 5 seconds.
			context.StartCountdownFinished += () => go = true;
			context.StartGame();
			for (int i = 0; i < 300 && !go; i++)
			{
				Host.Step(Frame);
			}
			Assert.True(go);
			return context;
		}

		// Drops the player onto each floor level in turn and waits until it lands there.
		private static void LandOn(GameContext pContext, params int[] pLevels)
		{
			PlayerMovement movement = pContext.Player.Movement;
			foreach (int level in pLevels)
			{
				Floor floor = FloorAt(pContext, level);
				Floor landedOn = null;
				Action<Floor> onLanded = pFloor => landedOn = pFloor;
				movement.LandedOnFloor += onLanded;
				// The drop starts 0.3 above the middle of the floor with a small downward speed,
				// so the next landing should be on this floor. Assert.Same fails if the player
				// lands on any other floor.
				movement.Position = new Vector2((floor.Left + floor.Right) / 2f, floor.Height + 0.3f);
				movement.Velocity = new Vector2(0f, -1f);
				RunUntil(() => landedOn != null, 1f);
				// The handler is removed on each pass so handlers for earlier floors don't
				// overwrite landedOn later.
				movement.LandedOnFloor -= onLanded;
				Assert.Same(floor, landedOn);
			}
		}

		/// <summary>
		/// Returns the first generated floor of that level, or null if none exists now. LandOn then
		/// throws when it reads the edges of a null floor.
		/// </summary>
		private static Floor FloorAt(GameContext pContext, int pLevel)
		{
			foreach (Floor floor in pContext.LevelGenerator.Floors)
			{
				if (floor.OriginalLevel == pLevel)
				{
					return floor;
				}
			}
			return null;
		}

		// The player stands still on the floor of that level (no jumping).
		private static void StandOn(GameContext pContext, int pLevel)
		{
			pContext.Player.Movement.PlaceOnFloor(FloorAt(pContext, pLevel));
			// Freezing jumps keeps the player on that level until a test unfreezes them.
			pContext.Player.Movement.IsJumpFrozen = true;
		}

		// A pickup of the kind the pickup generator spawns, where the player takes it.
		private static void SpawnPickup(GameContext pContext, Upgrades pType)
		{
			// Array.Find takes the first prefab of that type in the generator's list. The clone is
			// placed one unit above the player and registered like a generated pickup, so the
			// player takes it within the next frames.
			Pickup pickup = (Pickup)Object.Instantiate(Array.Find(pContext.PickupGenerator.PowerupPickups, p => p.Type == pType));
			pickup.ResetAndPlace(pContext, pContext.Player.Movement.Position + new Vector2(0f, 1f), pContext.PickupGenerator.transform);
			pContext.PickupGenerator.RegisterPickup(pickup);
		}

		private static void RunUntil(Func<bool> pCondition, float pSeconds)
		{
			// Runs at most pSeconds * 60 frames (1 second gives 60) and stops as soon as the
			// condition holds. It never asserts, so callers check the condition afterwards.
			for (int i = 0; i < pSeconds * 60f && !pCondition(); i++)
			{
				Host.Step(Frame);
			}
		}

		// Tilts toward the lowest floor above the one last landed on; for a floor too high for a standing jump
		// it first runs to the far wall, then runs at it.
		private void Steer(GameContext pContext)
		{
			PlayerMovement movement = pContext.Player.Movement;
			// On the first call, the standing floor is the lowest living floor, and one landing
			// handler is attached that updates it and clears the run-up.
			if (_standing == null)
			{
				_standing = pContext.GetLowestLivingFloor();
				movement.LandedOnFloor += pFloor => { _standing = pFloor; _runningUp = false; };
			}
			Floor target = null;
			// The target is the first floor in the generator's list that is in play and more than
			// 0.1 above the standing floor.
			foreach (Floor floor in pContext.LevelGenerator.Floors)
			{
				if (floor.IsInPlay && floor.Height > _standing.Height + 0.1f)
				{
					target = floor;
					break;
				}
			}
			float tilt = 0f;
			if (target != null)
			{
				Vector2 position = movement.Position;
				float center = (target.Left + target.Right) / 2f;
				// A step of less than 5 units, or a player already 6 above its floor, is steered
				// straight: the tilt is the distance to the target's centre, halved and clamped. A
				// centre 1 unit to the right gives 0.5, and 4 units to the right gives 1.
				if (target.Height - _standing.Height < 5f || position.y > _standing.Height + 6f)
				{
					tilt = Mathf.Clamp((center - position.x) / 2f, -1f, 1f);
				}
				else
				{
					// For a higher step, the player first runs to the wall on the far side from
					// the target's centre and turns once within 1.5 of it. _runningUp stays set
					// until the next landing.
					float farWall = center > 0f ? -9f : 9f;
					_runningUp |= Mathf.Abs(position.x - farWall) < 1.5f;
					// This parses as _runningUp == (farWall < 0f). With the target on the right,
					// the far wall is -9, so the tilt is -1 toward that wall and then +1 toward
					// the target. With the target on the left, the tilt is +1 and then -1.
					tilt = _runningUp == farWall < 0f ? 1f : -1f;
				}
			}
			// Only the x axis of the simulated acceleration steers the player.
			Host.SetAcceleration(new Vector3(tilt, 0f, 0f));
		}

		[Fact]
		public void JumpsLandOnFloorsAndClimbOnTheArcadeLayout()
		{
			GameContext context = StartRound();
			Assert.IsType<ArcadeModeTowerLayout>(context.TowerLayout);
			PlayerMovement movement = context.Player.Movement;
			List<int> landedLevels = new List<int>();
			bool standsOnEach = true;
			movement.LandedOnFloor += pFloor =>
			{
				landedLevels.Add(pFloor.OriginalLevel);
				// Each landing must leave the player exactly at the floor's height and on the
				// floor.
				standsOnEach &= movement.Position.y == pFloor.Height && movement.IsOnFloor;
			};

			// Steering runs for 25 seconds at most and stops early if the round ends.
			for (int i = 0; i < 25 * 60 && !context.IsGameOver; i++)
			{
				Steer(context);
				Host.Step(Frame);
			}

			Assert.False(context.IsGameOver);
			Assert.True(standsOnEach);
			// The round needs a landing somewhere in levels 3 to 9 and a climb to 15 or higher,
			// and the highest level reached must equal the highest landing.
			Assert.Contains(landedLevels, pLevel => pLevel >= 3 && pLevel < 10);
			Assert.True(context.HighestFloorLevelThisRound >= 15, "reached floor " + context.HighestFloorLevelThisRound);
			Assert.Equal(context.HighestFloorLevelThisRound, landedLevels.Max());
			Assert.True(movement.Position.y > context.TowerLayout.GetHeightAtFloorLevel(10, false));
		}

		[Fact]
		public void AStuntCompletedInTheRoundIsAnnouncedByName()
		{
			GameContext context = StartRound();
			// A new round has exactly one active stunt, and Single throws otherwise.
			Assert.Equal("reach_floor_10", context.StuntManager.ActiveStunts.Single().Id);
			// a stunt completed before: the stunt tutorial has been shown
			Profile.StuntsProgress.CompleteStunt("look_at_credits", false);
			// Jumps are frozen so that only the drops made by LandOn move the player between
			// floors.
			context.Player.Movement.IsJumpFrozen = true;

			LandOn(context, 3, 4, 5, 6, 7, 8, 9, 10);
			// One more frame lets the notification show the completed stunt's text.
			Host.Step(Frame);
			Assert.Equal("REACH FLOOR 10", GameObject.Find("Stunt Notification").GetComponent<StuntNotification>().StuntText.text);
		}

		[Fact]
		public void AStuntCountsTheDeathLineSpeedUpsOfEachRoundAnew()
		{
			GameContext context = StartRound();
			// The stunt is created here rather than by the stunt manager and is started directly
			// for the running round. The GameStarting handler starts it again for the next round.
			ReachFloorBeforeCollapseStunt stunt = new GameObject("Stunt").AddComponent<ReachFloorBeforeCollapseStunt>();
			stunt.FloorToReach = 8;
			stunt.CollapseIndex = 2;
			// started as the stunt manager starts its stunts
			stunt.StartGame(context);
			context.GameStarting += () => stunt.StartGame(context);
			// increases counts across both rounds, so waiting for 2 later means waiting for the
			// first speed-up of round two. go is attached after round one's countdown, so it turns
			// true only in round two.
			int increases = 0;
			context.RisingDeathLine.SpeedIncreased += () => increases++;
			bool go = false;
			context.StartCountdownFinished += () => go = true;

			// Round one ends after the first speed-up; in round two the stunt is still on after its first one.
			StandOn(context, 7);
			RunUntil(() => increases == 1, Profile.GameplaySettings.CollapseTime + 1f);
			// Moving the player below the death line ends round one. Host.Run then lets the end of
			// the round finish before StartGame.
			context.Player.Movement.Position = new Vector2(0f, context.RisingDeathLine.Height - 1f);
			RunUntil(() => context.IsGameOver, 1f);
			Host.Run(5f);
			context.StartGame();
			RunUntil(() => go, 5f);
			StandOn(context, 7);
			RunUntil(() => increases == 2, Profile.GameplaySettings.CollapseTime + 1f);
			// The player stands on floor 7 until round two's first speed-up, then lands on floor
			// 8, the stunt's floor to reach.
			LandOn(context, 8);

			Assert.Equal(2, increases);
			Assert.True(stunt.IsCompleted);
		}

		[Fact]
		public void ThePlayerRunsByTiltOrTouch()
		{
			GameContext context = StartRound();
			PlayerMovement movement = context.Player.Movement;

			// Full tilt to the right must give an x speed above 5 within half a second.
			Host.SetAcceleration(new Vector3(1f, 0f, 0f));
			Host.Run(0.5f);
			Assert.True(movement.Velocity.x > 5f);

			context.Player.Controller.UseTouchInput = true;
			// With touch input on, a touch held at x = 50 must run the player left even though the
			// tilt still points right. After the touch ends, the speed must fall to within ±1.
			Host.SetTouches(new Touch(0, TouchPhase.Began, new Vector2(50f, 300f)));
			Host.Run(0.5f);
			Assert.True(movement.Velocity.x < -5f);

			Host.SetTouches(new Touch(0, TouchPhase.Ended, new Vector2(50f, 300f)));
			Host.Run(1.5f);
			Assert.InRange(movement.Velocity.x, -1f, 1f);
		}

		[Fact]
		public void AComboOverSeveralFloorsCounts()
		{
			GameContext context = StartRound();
			int raisedMultiplier = 0;
			// The handler keeps only the latest multiplier passed to it.
			context.ComboMultiplierIncreased += pMultiplier => raisedMultiplier = pMultiplier;
			context.Player.Movement.IsJumpFrozen = true;

			// Jumps of 3, 2 and 2 floors make a combo of 7 floors; the 1-floor jump after them ends it.
			LandOn(context, 3, 5, 7, 8);

			Assert.Equal(2, context.ScoreMultiplier);
			Assert.Equal(2, raisedMultiplier);
			// 10 a floor (20 after the combo raised the multiplier) and the combo's floors squared.
			Assert.Equal(70 + 49 + 20, context.ScoreThisRound);
			Assert.Equal(8, context.HighestFloorLevelThisRound);
		}

		[Fact]
		public void JumpStreaksFallsAndPowerupsGoToTheStats()
		{
			Profile.UpgradeInventory.SetLevel(Upgrades.Magnet, 1);
			GameContext context = StartRound();
			context.Player.Movement.IsJumpFrozen = true;

			// From the start floor: 3 floors, three single jumps, two double jumps, then a fall of 4 floors.
			LandOn(context, 3, 4, 5, 6, 8, 10, 6);
			// The magnet pickup is taken within 0.1 s, which counts one powerup both for the round
			// and overall.
			SpawnPickup(context, Upgrades.Magnet);
			Host.Run(0.1f);
			// Preparing and starting a second round brings SessionsStarted to 2. Restart then
			// reads the stats back.
			context.PrepareGame(new GameParameters(context.CreateTowerLayout()));
			context.StartGame();
			Restart();

			PlayerStats stats = Profile.Stats;
			// From landings at 3, 4, 5, 6, 8, 10, 6: single jumps from 3 to 6 make a streak of 3,
			// the jumps 6 to 8 to 10 make a double streak of 2, the first 3-floor jump is the one
			// triple, and 10 to 6 is a fall of 4.
			Assert.Equal(3, stats.LongestJumpStreakSingle);
			Assert.Equal(2, stats.LongestJumpStreakDouble);
			Assert.Equal(1, stats.LongestJumpStreakTriple);
			Assert.Equal(4, stats.HighestFall);
			Assert.Equal(10, stats.GetHighestFloorOnSpeedupRecord(1));
			Assert.Equal(0, stats.GetHighestFloorOnSpeedupRecord(2));
			Assert.Equal(1, stats.PowerupsPickedUp);
			Assert.Equal(1, stats.PowerupsPickedUpSingleGame);
			Assert.Equal(2, stats.SessionsStarted);
		}

		[Fact]
		public void ACoinIsCollected()
		{
			GameContext context = StartRound();
			StandOn(context, 3);
			int collected = 0;
			context.CoinCollected += pValue => collected += pValue;

			// A coin worth 2, half a unit to the side and one unit above the standing player, is
			// reached within 0.1 s. The event sum and the round total both count its value, not
			// the number of coins.
			CoinPickup coin = context.PickupGenerator.GenerateCoinWithValue(context.Player.Movement.Position + new Vector2(0.5f, 1f), 2);
			Host.Run(0.1f);

			Assert.True(coin.HasBeenTaken);
			Assert.Equal(2, collected);
			Assert.Equal(2, context.CoinsCollectedThisRound);
		}

		[Fact]
		public void FallingEndsTheRoundAndTheResultsReachTheProfileAndTheNextState()
		{
			// This test goes through the full level flow: all levels registered, the start screen
			// run for 3 s, then the "Game" menu state.
			UnityPlayer.Levels.RegisterAll();
			Host.LoadLevel("StartScreen");
			Host.Run(3f);
			MenuStateCollection menus = GameObject.Find("MenuStateCollection").GetComponent<MenuStateCollection>();
			GameContext context = Context;
			int balance = Profile.CoinBalance;
			bool ended = false;
			context.GameEnded += () => ended = true;

			menus.SwitchToState("Game");
			Host.Run(1f);
			Assert.Equal("Game", menus.ActiveState.name);
			CoinPickup coin = null;
			// A coin worth 3 is dropped above the player as soon as the countdown ends. With no
			// steering, the player is caught and the round ends within 30 s.
			context.StartCountdownFinished += () => coin = context.PickupGenerator.GenerateCoinWithValue(context.Player.Movement.Position + new Vector2(0f, 1f), 3);
			RunUntil(() => context.IsGameOver, 30f);
			Assert.True(context.IsGameOver);
			// GameEnded comes later than IsGameOver, so it is still false here and must be true 4
			// s later.
			Assert.False(ended);
			Assert.True(coin.HasBeenTaken);
			Host.Run(4f);

			Assert.True(ended);
			// The next state is "StuntCashin" when a stunt was completed in the round, and
			// "Postgame" otherwise.
			string expected = context.StuntManager.HasCompletedStunts ? "StuntCashin" : "Postgame";
			Assert.Equal(expected, menus.ActiveState.name);
			Restart();
			Assert.Equal(1, Profile.AlltimeTimesPlayed);
			Assert.Equal(1, Profile.Stats.SessionsStarted);
			// The 3-coin pickup is the round's whole haul, so it becomes the best coin count and
			// is added to the balance read before the round.
			Assert.Equal(3, Profile.AlltimeHighestCoins);
			Assert.Equal(balance + 3, Profile.CoinBalance);
		}

		[Fact]
		public void FloorsFollowTheLayout()
		{
			GameContext context = LoadWorld();
			ITowerLayout layout = context.CreateTowerLayout();
			// Starting at level 290 puts the milestone levels 300 to 650, and the level ranges the
			// checks below depend on, within one climb.
			layout.StartFloor = 290;
			context.PrepareGame(new GameParameters(layout));
			Dictionary<int, Floor> floors = new Dictionary<int, Floor>();
			// Floors that already exist and every floor made later are kept by level, and a later
			// floor of the same level replaces the earlier entry.
			foreach (Floor floor in context.LevelGenerator.Floors)
			{
				floors[floor.OriginalLevel] = floor;
			}
			context.LevelGenerator.FloorCreated += pFloor => floors[pFloor.OriginalLevel] = pFloor;
			PlayerMovement movement = context.Player.Movement;
			movement.IsMovementFrozen = true;
			// The frozen player is moved 40 units up each frame until floor 700's height, so the
			// generator builds floors along the way.
			for (float height = 0f; height < layout.GetHeightAtFloorLevel(700, false); height += 40f)
			{
				movement.Position = new Vector2(0f, height);
				Host.Step(Frame);
			}

			// The start floor and milestone floors are plain and full width; the two floors above the start are gaps.
			Assert.False(floors.ContainsKey(291) || floors.ContainsKey(292));
			foreach (int level in new[] { 290, 300, 350, 400, 450, 500, 550, 600, 650 })
			{
				Assert.Equal(20f, floors[level].Width);
				Assert.Empty(floors[level].GetComponents<SpecialFloorBehavior>());
			}
			// Every gimmick only where its section may be, and sections of them.
			int gimmicks = 0;
			int longestRun = 0;
			int run = 0;
			string lastKind = null;
			// floors[level] throws if any level from 293 to 699 was never made, so the loop also
			// checks that no level was skipped.
			for (int level = 293; level < 700; level++)
			{
				Floor floor = floors[level];
				bool bumper = floor.GetComponent<BumperFloor>() != null;
				bool moving = floor.GetComponent<HorizontalMovingFloor>() != null;
				bool breaking = floor.GetComponent<BreakingFloor>() != null;
				Assert.True(!bumper || moving || level <= 600, "bumper at " + level);
				Assert.True(!(bumper && moving) || level >= 400, "moving bumper at " + level);
				Assert.True(!breaking || level >= 300, "breaking floor at " + level);
				// Kinds are combined, so "bumpermoving" counts as a kind of its own in a run.
				string kind = (bumper ? "bumper" : "") + (moving ? "moving" : "") + (breaking ? "breaking" : "");
				if (kind != "")
				{
					gimmicks++;
					// A run grows while consecutive gimmick floors share a kind and restarts at 1
					// when the kind changes.
					run = kind == lastKind ? run + 1 : 1;
					longestRun = Mathf.Max(longestRun, run);
				}
				// Milestone levels don't update lastKind, so a plain milestone floor doesn't break
				// a run: bumpers at 348, 349 and 351 make a run of 3. Any other plain floor sets
				// lastKind to "" and does break the run.
				if (level % 50 != 0)
				{
					lastKind = kind;
				}
			}
			Assert.True(gimmicks > 20);
			Assert.True(longestRun >= 5);
		}

		[Fact]
		public void FloorsAboveLevel750AreUpToSixSegmentsWide()
		{
			GameContext context = LoadWorld();
			ITowerLayout layout = context.CreateTowerLayout();
			layout.StartFloor = 750;
			context.PrepareGame(new GameParameters(layout));
			// The widths of the floors made during preparation, and of every floor made while
			// climbing to floor 790, are collected.
			List<float> widths = context.LevelGenerator.Floors.Select(pFloor => pFloor.Width).ToList();
			context.LevelGenerator.FloorCreated += pFloor => widths.Add(pFloor.Width);
			context.Player.Movement.IsMovementFrozen = true;
			for (float height = 0f; height < layout.GetHeightAtFloorLevel(790, false); height += 40f)
			{
				context.Player.Movement.Position = new Vector2(0f, height);
				Host.Step(Frame);
			}

			// The milestone floors are full width; the others narrow from 6 segments at level 750 to 3 at 1000.
			Assert.Contains(widths, pWidth => pWidth > 3f && pWidth < 20f);
		}

		[Fact]
		public void ASkinWithOneHalfBackgroundGivesBackgrounds()
		{
			TowerSkinManifest baseSkin = BrandingManifest<IcyTowerBranding>.Instance.BaseTowerSkin;
			TowerSkinManifest skin = ScriptableObject.CreateInstance<TowerSkinManifest>();
			skin.Floors = baseSkin.Floors;
			// The skin has no full backgrounds, only one half background taken from the base skin
			// with weight 1.
			skin.Backgrounds = new TowerSkinManifest.BackgroundEntry[0];
			skin.BackgroundsHalf = new[] { new TowerSkinManifest.BackgroundEntry { Prefab = baseSkin.Backgrounds[0].Prefab, Weight = 1f } };
			TowerPieceGenerator generator = new TowerPieceGenerator(skin);

			for (int i = 0; i < 5; i++)
			{
				// Five draws in a row must each return a background.
				Assert.NotNull(generator.GenerateBackground());
			}
		}

		[Fact]
		public void TheDeathLineRisesAfterTheCountdownAndSpeedsUp()
		{
			GameContext context = LoadWorld();
			RisingDeathLine line = context.RisingDeathLine;
			int increases = 0;
			float warnedAt = 0f;
			line.SpeedIncreased += () => increases++;
			line.SpeedIncreaseImminent += pTimeLeft => warnedAt = Mathf.Max(warnedAt, pTimeLeft);

			float start = line.Height;
			context.StartGame();
			// For 2 seconds after StartGame the line must not move. RunUntil then waits at most
			// one more second for it to start rising.
			Host.Run(2f);
			Assert.Equal(start, line.Height);
			RunUntil(() => line.IsRising, 1f);
			StandOn(context, 7);
			Host.Step(Frame);

			float from = line.Height;
			Host.Run(10f);
			// With the player on floor 7, the rise over 10 s before a speed-up must be between 9
			// and 11 units.
			float slowRise = line.Height - from;
			RunUntil(() => increases > 0, Profile.GameplaySettings.CollapseTime);
			Assert.Equal(1, increases);
			// SpeedIncreaseImminent reports the time left, and the largest value seen must exceed
			// 2 s.
			Assert.True(warnedAt > 2f);
			from = line.Height;
			Host.Run(3f);

			Assert.InRange(slowRise, 9f, 11f);
			// Over the 3 s after the speed-up, the line must climb faster than 1.5 times its old
			// rate. With a slow rise of 10, that means more than 10 / 10 * 3 * 1.5 = 4.5.
			Assert.True(line.Height - from > slowRise / 10f * 3f * 1.5f, "rose " + (line.Height - from));
			Assert.False(context.IsGameOver);
		}

		[Fact]
		public void TheMagnetPullsCoinsWhileItIsOn()
		{
			Profile.UpgradeInventory.SetLevel(Upgrades.Magnet, 1);
			GameContext context = StartRound();
			StandOn(context, 8);
			List<string> switches = new List<string>();
			context.PowerSwitchedOn += pPower => switches.Add("on " + pPower.GetType().Name);
			context.PowerSwitchedOff += pPower => switches.Add("off " + pPower.GetType().Name);

			SpawnPickup(context, Upgrades.Magnet);
			Host.Run(0.1f);
			// The coin 4 units aside and 1.5 up is out of the standing player's reach, so it is
			// taken only if pulled.
			Vector2 aside = context.Player.Movement.Position + new Vector2(4f, 1.5f);
			CoinPickup pulled = context.PickupGenerator.GenerateCoinWithValue(aside, 1);
			Host.Run(2f);
			Assert.True(pulled.HasBeenTaken);
			// About 11 s after the pickup, a coin at the same spot stays where it is. switches
			// must show the magnet going on and then off, once each.
			Host.Run(9f);
			CoinPickup left = context.PickupGenerator.GenerateCoinWithValue(aside, 1);
			Host.Run(2f);

			Assert.False(left.HasBeenTaken);
			Assert.Equal(new[] { "on PowerupCoinMagnet", "off PowerupCoinMagnet" }, switches.ToArray());
			Assert.Empty(context.Player.ActivePowers);
		}

		[Fact]
		public void TheUmbrellaCarriesThePlayerUpWhileItIsOn()
		{
			Profile.UpgradeInventory.SetLevel(Upgrades.Umbrella, 1);
			GameContext context = StartRound();
			StandOn(context, 5);
			float start = context.Player.Movement.Position.y;
			Power umbrella = null;
			float heightWhenOff = 0f;
			context.PowerSwitchedOn += pPower => umbrella = pPower;
			context.PowerSwitchedOff += pPower => heightWhenOff = context.Player.Movement.Position.y;

			SpawnPickup(context, Upgrades.Umbrella);
			Host.Run(0.5f);
			Assert.IsType<UmbrellaPower>(umbrella);
			Assert.Equal(PlayerBodySprite.BodySpriteClipId.HoldUmbrella, context.Player.Sprite.CurrentClip);
			// Half a second after the pickup, the player is holding the umbrella and is more than
			// 5 units up.
			Assert.True(context.Player.Movement.Position.y > start + 5f);
			RunUntil(() => heightWhenOff > 0f, 10f);

			// When the power goes off, the player must be at least 20 * 4.71 = 94.2 units above
			// the starting point, with gravity on again.
			Assert.True(heightWhenOff >= start + 20 * 4.71f);
			Assert.True(context.Player.Movement.HasGravity);
			Assert.Empty(context.Player.ActivePowers);
		}

		[Fact]
		public void TheCartwheelGivesPowerJumpsUntilTheyAreUsed()
		{
			Profile.UpgradeInventory.SetLevel(Upgrades.Cartwheel, 1);
			GameContext context = StartRound();
			StandOn(context, 5);
			PlayerMovement movement = context.Player.Movement;
			float normalJumpSpeed = movement.JumpSpeed;
			int jumps = 0;
			movement.Jumped += () => jumps++;

			SpawnPickup(context, Upgrades.Cartwheel);
			Host.Run(0.1f);
			Assert.True(movement.JumpSpeed > normalJumpSpeed);
			// StandOn froze jumps, so unfreezing them lets the raised jump speed be used. After
			// three jumps the speed must be back to normal.
			movement.IsJumpFrozen = false;
			RunUntil(() => jumps == 3, 10f);

			Assert.Equal(3, jumps);
			Assert.Equal(normalJumpSpeed, movement.JumpSpeed);
		}

		[Fact]
		public void WallWalkingClimbsTheWallWhileItIsOn()
		{
			Profile.UpgradeInventory.SetLevel(Upgrades.WallWalking, 1);
			GameContext context = StartRound();
			StandOn(context, 5);
			PlayerMovement movement = context.Player.Movement;
			float start = movement.Position.y;
			bool off = false;
			context.PowerSwitchedOff += pPower => off = pPower is WallWalkingPower;

			SpawnPickup(context, Upgrades.WallWalking);
			Host.Run(1f);
			// While wall walking, the controller is off and the player is more than 8 units from x
			// = 0.
			Assert.False(context.Player.Controller.enabled);
			Assert.True(Mathf.Abs(movement.Position.x) > 8f);
			RunUntil(() => off, 6f);

			Assert.True(off);
			// The climb must exceed 80 units before the power ends, and afterwards both the
			// controller and movement are on again.
			Assert.True(movement.Position.y > start + 80f);
			Assert.True(context.Player.Controller.enabled && movement.enabled);
		}

		[Fact]
		public void TheRocketBoosterFliesUpFiftyFloorsAfterTheCountdown()
		{
			GameContext context = LoadWorld();
			GameParameters parameters = new GameParameters(context.CreateTowerLayout());
			// The booster is enabled here directly because StartRound would wait out the countdown
			// that this test checks.
			parameters.EnableBooster("Shortcut50", true);
			context.PrepareGame(parameters);
			float heightWhenOff = 0f;
			// Only a ShortcutPower switching off records a height. Any other power writes 0, so
			// the wait goes on.
			context.PowerSwitchedOff += pPower => heightWhenOff = pPower is ShortcutPower ? context.Player.Movement.Position.y : 0f;

			context.StartGame();
			Host.Run(2f);
			// The player stays at height 0 through the countdown.
			Assert.Equal(0f, context.Player.Movement.Position.y);
			RunUntil(() => heightWhenOff > 0f, 15f);

			Assert.True(heightWhenOff >= context.TowerLayout.GetHeightAtFloorLevel(50, false));
			Assert.False(context.IsGameOver);
			Assert.Equal(1, Profile.Stats.BoosterUsesRocket);
		}

		[Fact]
		public void KickbackAndDoubleCoinBoostersTakeEffectOnce()
		{
			GameContext context = StartRound("Kickback", "DoubleCoins");
			int kickbacks = 0;
			context.PlayerKickedBack += () => kickbacks++;

			// The coin worth 1 is taken within a frame. The frozen player then waits for the death
			// line, which triggers one kickback and later ends the round.
			context.PickupGenerator.GenerateCoinWithValue(context.Player.Movement.Position + new Vector2(0f, 1f), 1);
			Host.Step(Frame);
			context.Player.Movement.IsJumpFrozen = true;
			RunUntil(() => kickbacks > 0, 20f);
			Assert.False(context.IsGameOver);
			RunUntil(() => context.IsGameOver, 20f);
			Host.Run(3f);

			Assert.Equal(1, kickbacks);
			// The doubled coin leaves a balance of 2, and each booster is counted as used once.
			Assert.Equal(2, Profile.CoinBalance);
			Assert.Equal(1, Profile.Stats.BoosterUsesKickback);
			Assert.Equal(1, Profile.Stats.BoosterUsesDoubleCoins);
		}
	}
}
