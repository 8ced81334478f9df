/*
 * Reuses the arcade generation with a four-skin cycle and its own five gimmicks. These include
 * ghost and tilt-bumper floors, each starting later than the arcade counterpart it resembles.
 * Floor widths, reserved and milestone floors, coin and powerup rules, and section alternation all
 * come from ArcadeModeTowerLayout unchanged.
 */
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Layout used for the CRYPT area in the zombie season.
	/// </summary>
	public class ZombieTowerLayout : ArcadeModeTowerLayout
	{
		private readonly string[] FloorSkins = new string[4]
		{
			"City",
			"Crypt",
			"Lab",
			"Forest"
		};

		/// <summary>
		/// Only TiltBumper has an end (level 600). Each other gimmick stays eligible once its start
		/// is reached, so at level 500 all five compete with equal weight.
		/// </summary>
		private static readonly GimmickSpawnData[] _zombieGimmickSpawnDefinitions = new GimmickSpawnData[5]
		{
			new GimmickSpawnData
			{
				BeginAtFloor = 100,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 450,
				Weight = 1f,
				MinWidth = 4,
				Factory = (int w) => new HorizontalMovingFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 150,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 500,
				Weight = 1f,
				Factory = (int w) => new GhostFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 250,
				EndAtFloor = 600,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 500,
				Weight = 1f,
				Factory = (int w) => new TiltBumperFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 350,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 600,
				Weight = 1f,
				Factory = (int w) => new BreakableFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 450,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 700,
				Weight = 1f,
				Factory = (int w) => new MovingTiltBumperFloorDescription(w)
			}
		};

		protected override GimmickSpawnData[] GimmickSpawnDefinitions => _zombieGimmickSpawnDefinitions;

		public override string GetSkinAtHeight(float pHeight)
		{
			// The skin changes every 100 levels across four names. For example, level 420 gives 4
			// % 4 = 0, which is "City".
			return FloorSkins[GetFloorLevelAtHeight(pHeight) / 100 % FloorSkins.Length];
		}

		/// <summary>
		/// Adds nothing; the arcade logic runs with this class's gimmick table.
		/// </summary>
		public override IFloorDescription GetFloorDescription(float pHeight)
		{
			return base.GetFloorDescription(pHeight);
		}
	}
}
