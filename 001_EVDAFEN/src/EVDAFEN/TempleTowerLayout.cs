/*
 * Reuses the arcade generation with a four-skin cycle and its own gimmick table. It also places
 * treasure floors at random, growing gaps, ahead of the base logic.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	public class TempleTowerLayout : ArcadeModeTowerLayout
	{
		private readonly string[] FloorSkins = new string[4]
		{
			"Jungle",
			"Shrine",
			"Canopy",
			"Garden"
		};

		/// <summary>
		/// OnewayMovingFloor, from level 150, takes the first slot. The other entries mirror the
		/// arcade ones.
		/// </summary>
		private static readonly GimmickSpawnData[] _templeGimmickSpawnDefinitions = new GimmickSpawnData[4]
		{
			new GimmickSpawnData
			{
				BeginAtFloor = 150,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 450,
				Weight = 1f,
				MinWidth = 4,
				Factory = (int w) => new OnewayMovingFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 200,
				EndAtFloor = 600,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 500,
				Weight = 1f,
				Factory = (int w) => new BumperFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 300,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 600,
				Weight = 1f,
				Factory = (int w) => new BreakableFloorDescription(w)
			},
			new GimmickSpawnData
			{
				BeginAtFloor = 400,
				EndAtFloor = 1000,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 700,
				Weight = 1f,
				Factory = (int w) => new MovingBumperFloorDescription(w)
			}
		};

		/// <summary>
		/// Next level at or above which a treasure floor is placed. 0 means not yet set.
		/// </summary>
		private int _treasureInterval;

		/// <summary>
		/// Extra spacing added to each later gap, capped at 12.
		/// </summary>
		private int _treasureRandomGrowth;

		protected override GimmickSpawnData[] GimmickSpawnDefinitions => _templeGimmickSpawnDefinitions;

		public override string GetSkinAtHeight(float pHeight)
		{
			// The skin changes every 100 levels and cycles through four names. For example, level
			// 250 gives 2, which is "Canopy".
			return FloorSkins[GetFloorLevelAtHeight(pHeight) / 100 % FloorSkins.Length];
		}

		public override IFloorDescription GetFloorDescription(float pHeight)
		{
			int floorLevelAtHeight = GetFloorLevelAtHeight(pHeight);
			bool isMilestone = IsMilestoneFloor(floorLevelAtHeight);
			// First call: the first treasure comes 10..24 levels above StartFloor.
			if (_treasureInterval == 0)
			{
				_treasureInterval = base.StartFloor + UnityEngine.Random.Range(10, 25);
				_treasureRandomGrowth = 0;
			}
			// Milestones are never treasure floors. For the next gap, growth 0 gives 5..9 levels
			// and growth 12 gives 17..33. A treasure floor bypasses the base logic, so that level
			// does not advance the section state.
			if (!isMilestone && floorLevelAtHeight >= _treasureInterval)
			{
				_treasureInterval = floorLevelAtHeight + UnityEngine.Random.Range(5, 10 + _treasureRandomGrowth) + _treasureRandomGrowth;
				_treasureRandomGrowth = Mathf.Min(_treasureRandomGrowth + 1, 12);
				return new TreasureFloorDescription(0);
			}
			return base.GetFloorDescription(pHeight);
		}
	}
}
