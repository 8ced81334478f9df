// Stand-in for the "Game" scene: the round's objects (context, player, generators, camera, death line), the
// prefabs the generators copy, and the tuning numbers without which the game cannot play.
using EVDAFEN;
using UnityEngine;

namespace UnityPlayer
{
	public static class GameWorld
	{
		public static void Build()
		{
			// CoinMagnet finds the context by this name.
			new GameObject("Game Context").AddComponent<GameContext>();
			BuildPlayer();

			// Prefabs: kept under an inactive object, so they never run; their copies are active.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			BuildLevel(prefabs.transform);

			GameObject cameraObject = new GameObject("Game Camera");
			cameraObject.transform.localPosition = new Vector3(0f, 0f, -20f);
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.orthographicSize = 16f;
			cameraObject.AddComponent<TrackingCamera>();

			new GameObject("Death Line").AddComponent<RisingDeathLine>();
			new GameObject("Death Line Effects").AddComponent<DeathLineHurryUpEffects>().ParticleSpawnOffset = -12f;
			new GameObject("Stunt Manager").AddComponent<StuntManager>();
			new GameObject("Milestones").AddComponent<MilestoneDetector>();
			CoinWallGenerator coinWall = new GameObject("Coin Wall").AddComponent<CoinWallGenerator>();
			coinWall.Offset = 10f;
			coinWall.ShortcutPowerOffset = 40f;
			new GameObject("Confetti").AddComponent<ConfettiGenerator>().GameCamera = camera;
			new GameObject("Combo Coins").AddComponent<ComboMeterCoinRewardGenerator>();

			new GameObject("Countdown").AddComponent<StartGameCountdown>();
			GameObject score = new GameObject("Score");
			score.AddComponent<tk2dTextMesh>();
			score.AddComponent<ScoreCounter>();
			GameObject multiplier = new GameObject("Score Multiplier");
			multiplier.AddComponent<tk2dTextMesh>();
			multiplier.AddComponent<ScoreMultiplierText>().MultiplierSounds = new AudioClip[3];
			GameObject stuntNotification = new GameObject("Stunt Notification");
			stuntNotification.AddComponent<StuntNotification>().StuntText = stuntNotification.AddComponent<tk2dTextMesh>();
		}

		private static void BuildPlayer()
		{
			GameObject player = new GameObject("Player");
			player.AddComponent<Player>();
			player.AddComponent<PlayerController>();
			PlayerMovement movement = player.AddComponent<PlayerMovement>();
			movement.FootWidth = 1f;
			movement.Gravity = -60f;
			movement.RunSpeed = 16f;
			movement.RunAcceleration = 3f;
			movement.JumpSpeed = 26f;
			movement.JumpHorizontalContribution = 3f;
			movement.MaximumFallSpeed = 60f;
			movement.MaximumHorizontalSpeed = 16f;
			movement.RareScreamProbability = 0.05f;
			player.AddComponent<PlayerPickupCollector>().PickupCollectionRadius = 1f;

			GameObject body = new GameObject("Body");
			body.transform.parent = player.transform;
			body.AddComponent<PlayerBodySprite>();
		}

		private static void BuildLevel(Transform pPrefabs)
		{
			// The pickup generator brings its level generator.
			PickupGenerator pickups = new GameObject("Level").AddComponent<PickupGenerator>();
			pickups.GuaranteePickupsBelowFloorLevel = 100;
			pickups.CoinValueUpgrades = new CoinValueUpgradeData[]
			{
				new CoinValueUpgradeData { DoubleProbability = 0.05f, DoubleMinimumFloor = 50, TripleProbability = 0f, TripleMinimumFloor = 1000 },
				new CoinValueUpgradeData { DoubleProbability = 0.1f, DoubleMinimumFloor = 50, TripleProbability = 0.02f, TripleMinimumFloor = 150 },
				new CoinValueUpgradeData { DoubleProbability = 0.15f, DoubleMinimumFloor = 25, TripleProbability = 0.05f, TripleMinimumFloor = 100 },
				new CoinValueUpgradeData { DoubleProbability = 0.2f, DoubleMinimumFloor = 0, TripleProbability = 0.1f, TripleMinimumFloor = 50 }
			};

			CoinPickup coin = Prefab<CoinPickup>(pPrefabs, "Coin");
			// The magnet's pull shows as a trail with particles.
			GameObject trail = new GameObject("Trail");
			trail.transform.parent = coin.transform;
			coin.MagnetAttractTrail = trail.AddComponent<TrailRenderer>();
			trail.AddComponent<ParticleSystem>();
			tk2dAnimatedSprite sprite = coin.gameObject.AddComponent<tk2dAnimatedSprite>();
			sprite.anim = coin.gameObject.AddComponent<tk2dSpriteAnimation>();
			sprite.anim.clips = new tk2dSpriteAnimationClip[]
			{
				new tk2dSpriteAnimationClip { name = "Idle", frames = new tk2dSpriteAnimationFrame[1] }
			};
			coin.Definitions = new CoinDefinition[]
			{
				new CoinDefinition { Type = CoinType.x1, Value = 1, PickupSounds = new AudioClip[1] },
				new CoinDefinition { Type = CoinType.x2, Value = 2, PickupSounds = new AudioClip[1] },
				new CoinDefinition { Type = CoinType.x3, Value = 3, PickupSounds = new AudioClip[1] }
			};
			pickups.CoinPrefab = coin;

			MagnetPickup magnet = Powerup<MagnetPickup>(pPrefabs, "Magnet Pickup", Upgrades.Magnet);
			magnet.PowerupEffectPrefab = Prefab<PowerupCoinMagnet>(pPrefabs, "Magnet");
			magnet.UpgradeData = new MagnetUpgradeData[]
			{
				new MagnetUpgradeData { AttractRadius = 5f, Duration = 10f },
				new MagnetUpgradeData { AttractRadius = 6f, Duration = 12f },
				new MagnetUpgradeData { AttractRadius = 8f, Duration = 15f, DoubleCoin = true }
			};

			UmbrellaPickup umbrella = Powerup<UmbrellaPickup>(pPrefabs, "Umbrella Pickup", Upgrades.Umbrella);
			umbrella.UpgradeData = new UmbrellaUpgradeData[]
			{
				new UmbrellaUpgradeData { Height = 20f, Speed = 40f },
				new UmbrellaUpgradeData { Height = 30f, Speed = 45f, MediumMagnet = true },
				new UmbrellaUpgradeData { Height = 40f, Speed = 50f, MediumMagnet = true }
			};

			CartwheelPickup cartwheel = Powerup<CartwheelPickup>(pPrefabs, "Cartwheel Pickup", Upgrades.Cartwheel);
			ExtraJumpingPower extraJumping = Prefab<ExtraJumpingPower>(pPrefabs, "Extra Jumping");
			extraJumping.PowerJumpGravity = -50f;
			extraJumping.PowerJumpSpeed = 40f;
			extraJumping.PowerJumpHorizontalContribution = 3.5f;
			cartwheel.PowerupPrefab = extraJumping;
			cartwheel.UpgradeData = new CartwheelUpgradeData[]
			{
				new CartwheelUpgradeData { PowerJumpCount = 3, Floors = 3 },
				new CartwheelUpgradeData { PowerJumpCount = 4, Floors = 4 },
				new CartwheelUpgradeData { PowerJumpCount = 5, Floors = 5 }
			};

			WallWalkingPickup wallWalking = Powerup<WallWalkingPickup>(pPrefabs, "Wall Walking Pickup", Upgrades.WallWalking);
			WallWalkingPower wallWalkingPower = Prefab<WallWalkingPower>(pPrefabs, "Wall Walking");
			wallWalkingPower.WallSwitchAcceleration = 150f;
			wallWalkingPower.WallSwitchSensitivity = 0.3f;
			wallWalkingPower.WallSwitchJumpSpeed = 25f;
			wallWalkingPower.WallSwitchVerticalAcceleration = 10f;
			wallWalking.PowerupPrefab = wallWalkingPower;
			wallWalking.CoinMagnetEffectPrefab = Prefab<CoinMagnet>(pPrefabs, "Wall Walking Magnet");
			CoinMultiplierPower coinMultiplier = Prefab<CoinMultiplierPower>(pPrefabs, "Wall Walking Coin Value");
			coinMultiplier.BonusMultiplier = 1;
			wallWalking.CoinValueEffectPrefab = coinMultiplier;
			wallWalking.UpgradeData = new WallWalkingUpgradeData[]
			{
				new WallWalkingUpgradeData { Duration = 5f, Speed = 20f },
				new WallWalkingUpgradeData { Duration = 6f, Speed = 22f, SpawnCoins = true },
				new WallWalkingUpgradeData { Duration = 7f, Speed = 25f, SpawnCoins = true, MediumMagnet = true, DoubleCoinValue = true }
			};

			RewardTokenPickup rewardToken = Powerup<RewardTokenPickup>(pPrefabs, "Reward Token Pickup", Upgrades.None);
			RewardTokenMovement tokenMovement = rewardToken.gameObject.AddComponent<RewardTokenMovement>();
			tokenMovement.Amplitude = 3f;
			tokenMovement.HorizontalSpeed = 2f;
			tokenMovement.VerticalSpeed = 2f;
			tokenMovement.VerticalSpeedMaximum = 10f;

			pickups.PowerupPickups = new Pickup[] { magnet, umbrella, cartwheel, wallWalking, rewardToken };
		}

		private static T Prefab<T>(Transform pPrefabs, string pName) where T : Component
		{
			GameObject prefab = new GameObject(pName);
			prefab.transform.parent = pPrefabs;
			return prefab.AddComponent<T>();
		}

		private static T Powerup<T>(Transform pPrefabs, string pName, Upgrades pType) where T : Pickup
		{
			T pickup = Prefab<T>(pPrefabs, pName);
			pickup.Type = pType;
			pickup.gameObject.AddComponent<IdleSquashing>();
			return pickup;
		}
	}
}
