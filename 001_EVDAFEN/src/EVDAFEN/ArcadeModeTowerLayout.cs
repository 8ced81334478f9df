/*
 * Works out, for each floor level of the arcade tower, its skin, width, gimmick type, coins and
 * powerup. Heights map to levels through a fixed spacing offset by StartFloor. GetFloorDescription
 * first handles the reserved floors, then milestones, then a random width. It then asks
 * UpdateCurrentFloorSection, which keeps _currentFloorSection between calls and alternates normal
 * runs with weighted random gimmick runs. Because of that shared state, levels are expected to be
 * asked for in rising order. Subclasses swap in their own skins and gimmick tables through the
 * virtual members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Layout used for the ARCADE area in the default season.
	/// </summary>
	public class ArcadeModeTowerLayout : ITowerLayout
	{
		/// <summary>
		/// World-unit gap between consecutive floors. It drives level/height conversion,
		/// GetNextFloorHeight and CoinRowSpacing.
		/// </summary>
		private const float FloorSpacing = 4.71f;
		private const float CoinFormationSpacing = 0.9f;

		/// <summary>
		/// Run of floors covering the most recently described level. It stays null until the first
		/// GetFloorDescription call that reaches a section.
		/// </summary>
		private FloorSection _currentFloorSection;

		public int StartFloor
		{
			get;
			set;
		}

		/// <summary>
		/// GetCoinFormationForFloor hands out one of these through Choose().
		/// </summary>
		private static readonly CoinFormation[] CoinFormations = new CoinFormation[5]
		{
			new CoinFormation(CoinFormationSpacing, new float[8]
			{
				-1f, 0f, 1f, 0f, -1f, 2f, 1f, 2f
			}),
			new CoinFormation(CoinFormationSpacing, new float[6]
			{
				-2f, 0f, 0f, 0f, 2f, 0f
			}),
			new CoinFormation(CoinFormationSpacing, new float[12]
			{
				-2f, 0f, 0f, 0f, 2f, 0f, -2f, 2f, 0f, 2f,
				2f, 2f
			}),
			new CoinFormation(CoinFormationSpacing, new float[10]
			{
				-2f, 0f, 0f, 0f, 2f, 0f, -1f, 2f, 1f, 2f
			}),
			new CoinFormation(CoinFormationSpacing, new float[6]
			{
				-1f, 0f, 1f, 0f, 0f, 2f
			})
		};

		/// <summary>
		/// Sections between gimmicks last 5 to 24 levels, because the int Random.Range upper bound
		/// is exclusive. This definition is never in the weighted candidate list; it is only used
		/// directly.
		/// </summary>
		private static readonly GimmickSpawnData _normalSpawnDefinition = new GimmickSpawnData
		{
			EndAtFloor = int.MaxValue,
			MinSectionLength = 5,
			MaxSectionLength = 25,
			MaxSectionLengthAtFloor = int.MaxValue,
			Weight = 1f,
			Factory = (int w) => new NormalFloorDescription(w)
		};

		/// <summary>
		/// A gimmick is a candidate only while the level lies within BeginAtFloor..EndAtFloor.
		/// Entries without EndAtFloor keep the 99999999 default.
		/// </summary>
		private static readonly GimmickSpawnData[] _basicGimmickSpawnDefinitions = new GimmickSpawnData[4]
		{
			new GimmickSpawnData
			{
				BeginAtFloor = 100,
				MinSectionLength = 5,
				MaxSectionLength = 30,
				MaxSectionLengthAtFloor = 400,
				Weight = 1f,
				MinWidth = 4,
				Factory = (int w) => new HorizontalMovingFloorDescription(w)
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
		/// Array of gimmick information that will vary from floor to floor.
		/// </summary>
		protected virtual GimmickSpawnData[] GimmickSpawnDefinitions => _basicGimmickSpawnDefinitions;

		/// <summary>
		/// Gimmick information for the "Normal" gimmick descriptor (the one that is eligible to be in between other gimmick sections.
		/// </summary>
		protected virtual GimmickSpawnData NormalSpawnDefinition => _normalSpawnDefinition;

		/// <summary>
		/// Gets the skin of the floors at a certain height.
		/// </summary>
		public virtual string GetSkinAtHeight(float pHeight)
		{
			// Skins cycle every 700 levels in 100-level bands. For example, level 750 gives 750 %
			// 700 = 50, which is "Stone".
			int levelInCycle = GetFloorLevelAtHeight(pHeight) % 700;
			if (levelInCycle < 100)
			{
				return "Stone";
			}
			if (levelInCycle < 200)
			{
				return "Snow";
			}
			if (levelInCycle < 300)
			{
				return "Metal";
			}
			if (levelInCycle < 400)
			{
				return "Awning";
			}
			if (levelInCycle < 500)
			{
				return "Laser";
			}
			if (levelInCycle < 600)
			{
				return "Mushroom";
			}
			return "Cake";
		}

		/// <summary>
		/// Gets how many segments wide the floor should be at a certain level.
		/// </summary>
		public virtual int GetFloorWidthAtLevel(int floorLevel)
		{
			// Above level 1000, odd levels may vanish. The chance rises linearly: level 1251 gives
			// 251/500 ≈ 0.5, and from 1501 on every odd level is missing.
			if (floorLevel > 1000 && floorLevel % 2 == 1)
			{
				float missingChance = Mathf.Clamp((floorLevel - 1000) / 500f, 0f, 1f);
				if (UnityEngine.Random.value <= missingChance)
				{
					return 0;
				}
			}
			int minWidth;
			int maxWidth;
			// In each band the minimum is fixed and the maximum shrinks linearly. For example,
			// level 25 gives Lerp(15, 9, 0.5) = 12, so the width is 7..12.
			if (floorLevel < 50)
			{
				minWidth = 7;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(15f, 9f, floorLevel / 50f));
			}
			else if (floorLevel < 200)
			{
				minWidth = 6;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(13f, 7f, (floorLevel - 50) / 150f));
			}
			else if (floorLevel < 300)
			{
				minWidth = 5;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(9f, 6f, (floorLevel - 200) / 100f));
			}
			else if (floorLevel < 500)
			{
				minWidth = 4;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(7f, 4f, (floorLevel - 300) / 200f));
			}
			else if (floorLevel < 750)
			{
				minWidth = 3;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(7f, 4f, (floorLevel - 500) / 250f));
			}
			else if (floorLevel < 1000)
			{
				minWidth = 3;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(6f, 3f, (floorLevel - 750) / 250f));
			}
			else if (floorLevel < 1500)
			{
				minWidth = 2;
				maxWidth = Mathf.RoundToInt(Mathf.Lerp(4f, 2f, (floorLevel - 1000) / 500f));
			}
			else
			{
				minWidth = maxWidth = 2;
			}
			// Adding 1 makes maxWidth reachable, because the int Range upper bound is exclusive.
			return UnityEngine.Random.Range(minWidth, maxWidth + 1);
		}

		/// <summary>
		/// Gets a description of how the floor should be laid out at a certain height.
		/// </summary>
		public virtual IFloorDescription GetFloorDescription(float pHeight)
		{
			int floorLevelAtHeight = GetFloorLevelAtHeight(pHeight);
			// The two levels just above StartFloor are always empty. StartFloor itself and every
			// level that is a multiple of 50 get a full 20-segment normal floor.
			if (floorLevelAtHeight > StartFloor && floorLevelAtHeight <= StartFloor + 2)
			{
				return MissingFloorDescription.StaticInstance;
			}
			if (floorLevelAtHeight % MilestoneFloorSpacing == 0 || floorLevelAtHeight == StartFloor)
			{
				return new NormalFloorDescription(FullWidthInSegments);
			}
			// Missing and milestone floors return before UpdateCurrentFloorSection. They still
			// count toward a section's span, because expiry is measured in levels.
			int floorWidthAtLevel = GetFloorWidthAtLevel(floorLevelAtHeight);
			if (floorWidthAtLevel == 0)
			{
				return MissingFloorDescription.StaticInstance;
			}
			UpdateCurrentFloorSection(floorLevelAtHeight);
			return _currentFloorSection.SpawnData.Factory(floorWidthAtLevel);
		}

		private void UpdateCurrentFloorSection(int pLevel)
		{
			// On the first call, or when the level drops below the current section's start, a
			// fresh 60-level normal section begins here.
			if (_currentFloorSection == null || pLevel < _currentFloorSection.StartFloor)
			{
				_currentFloorSection = new FloorSection
				{
					SpawnData = NormalSpawnDefinition,
					Height = 60,
					StartFloor = pLevel
				};
			}
			// A section covers StartFloor..StartFloor+Height-1. A section starting at 100 with
			// height 60 ends at 159, and level 160 replaces it. A normal section is followed by a
			// random gimmick, and a gimmick by a normal section. If the random pick falls back to
			// normal, the next section is normal again.
			if (_currentFloorSection.StartFloor + _currentFloorSection.Height - 1 < pLevel)
			{
				GimmickSpawnData gimmickSpawnData = (_currentFloorSection.SpawnData == NormalSpawnDefinition) ? GetRandomSpawnData(pLevel) : NormalSpawnDefinition;
				int sectionHeight;
				if (gimmickSpawnData != NormalSpawnDefinition)
				{
					// Gimmick runs grow longer with height. For HorizontalMovingFloor at level
					// 250, progress is (250-100)/(400-100) = 0.5 and maxLength is (int)(5 +
					// 0.5*25) = 17, so the height is 5..16. At BeginAtFloor, Range(5, 5) yields 5.
					float lengthProgress = Mathf.Clamp01((float)(pLevel - gimmickSpawnData.BeginAtFloor) / (gimmickSpawnData.MaxSectionLengthAtFloor - gimmickSpawnData.BeginAtFloor));
					int maxLength = (int)(gimmickSpawnData.MinSectionLength + lengthProgress * (gimmickSpawnData.MaxSectionLength - gimmickSpawnData.MinSectionLength));
					sectionHeight = UnityEngine.Random.Range(gimmickSpawnData.MinSectionLength, maxLength);
				}
				else
				{
					sectionHeight = UnityEngine.Random.Range(gimmickSpawnData.MinSectionLength, gimmickSpawnData.MaxSectionLength);
				}
				_currentFloorSection = new FloorSection
				{
					Height = sectionHeight,
					SpawnData = gimmickSpawnData,
					StartFloor = pLevel
				};
			}
		}

		private GimmickSpawnData GetRandomSpawnData(int pLevel)
		{
			// Weighted pick among eligible gimmicks. At level 250 the arcade table has
			// HorizontalMoving and Bumper, for a total weight of 2. A pick up to 1 returns
			// HorizontalMoving; otherwise it returns Bumper.
			List<GimmickSpawnData> candidates = new List<GimmickSpawnData>();
			float totalWeight = 0f;
			foreach (GimmickSpawnData gimmickSpawnData in GimmickSpawnDefinitions)
			{
				if (gimmickSpawnData.BeginAtFloor <= pLevel && gimmickSpawnData.EndAtFloor >= pLevel)
				{
					candidates.Add(gimmickSpawnData);
					totalWeight += gimmickSpawnData.Weight;
				}
			}
			float pick = UnityEngine.Random.value * totalWeight;
			foreach (GimmickSpawnData item in candidates)
			{
				pick -= item.Weight;
				if (pick <= 0f)
				{
					return item;
				}
			}
			// This is reached when no gimmick's window contains the level: totalWeight is 0 and
			// the list is empty.
			return NormalSpawnDefinition;
		}

		public void PostSetupFloor(Floor pFloor)
		{
		}

		public bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation)
		{
			int floorLevelAtHeight = GetFloorLevelAtHeight(pFloor.Height);
			// No coins on the first ten levels from each multiple of 50 (for example 50..59), nor
			// on StartFloor..StartFloor+2.
			if (floorLevelAtHeight % MilestoneFloorSpacing < 10)
			{
				pFormation = null;
				return false;
			}
			if (floorLevelAtHeight >= StartFloor && floorLevelAtHeight <= StartFloor + 2)
			{
				pFormation = null;
				return false;
			}
			pFormation = CoinFormations.Choose();
			return pFormation != null;
		}

		public bool GetPowerupForFloor(Floor pFloor)
		{
			int floorLevelAtHeight = GetFloorLevelAtHeight(pFloor.Height);
			// A powerup is due on levels 22, 46, 70 and so on, every 24 levels.
			return floorLevelAtHeight % 24 == 22;
		}

		public int GetFloorLevelAtHeight(float pHeight)
		{
			// The 0.1 bias lets a height up to 0.1 below a floor's height still count as that
			// floor. With StartFloor 0, height 9.42 gives 9.52/4.71 ≈ 2.02, which is level 2.
			return Mathf.FloorToInt((pHeight + 0.1f) / FloorSpacing) + StartFloor;
		}

		/// <summary>
		/// This is the inverse of GetFloorLevelAtHeight. pIgnoreStartFloor measures from level 0
		/// instead of from StartFloor.
		/// </summary>
		public float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor = false)
		{
			if (pIgnoreStartFloor)
			{
				return pFloorLevel * FloorSpacing;
			}
			return (pFloorLevel - StartFloor) * FloorSpacing;
		}

		public float GetNextFloorHeight(float pPreviousFloorHeight)
		{
			return pPreviousFloorHeight + FloorSpacing;
		}

		public float SegmentBaseWidth => 1f;

		public int FullWidthInSegments => 20;

		/// <summary>
		/// Shared by GetFloorDescription, GetCoinFormationForFloor and IsMilestoneFloor.
		/// </summary>
		public int MilestoneFloorSpacing => 50;

		public float CoinRowSpacing => FloorSpacing;

		public bool IsStuntManagerEnabled => true;

		/// <summary>
		/// Same test as GetFloorDescription's full-width case. Subclasses use it to leave
		/// milestones untouched.
		/// </summary>
		protected bool IsMilestoneFloor(int pLevel)
		{
			return pLevel % MilestoneFloorSpacing == 0 || pLevel == StartFloor;
		}

		/// <summary>
		/// A run of consecutive floors that share the same gimmick.
		/// </summary>
		private class FloorSection
		{
			public int StartFloor;

			/// <summary>
			/// Number of levels the section spans, not world units.
			/// </summary>
			public int Height;

			public GimmickSpawnData SpawnData;
		}

		/// <summary>
		/// Describes when and how often a gimmick section may appear.
		/// </summary>
		protected class GimmickSpawnData
		{
			/// <summary>
			/// A gimmick's upper length bound grows from MinSectionLength toward MaxSectionLength
			/// as the level rises from BeginAtFloor to MaxSectionLengthAtFloor. The bound is
			/// exclusive.
			/// </summary>
			public int MinSectionLength;

			public int MaxSectionLength;

			/// <summary>
			/// Level at which a gimmick's run length reaches its full range. It is also the divisor
			/// base in UpdateCurrentFloorSection.
			/// </summary>
			public int MaxSectionLengthAtFloor;

			/// <summary>
			/// Relative chance within GetRandomSpawnData's candidates at a given level.
			/// </summary>
			public float Weight;

			public int BeginAtFloor;

			public Func<int, IFloorDescription> Factory;

			/// <summary>
			/// The default leaves an entry eligible from BeginAtFloor on.
			/// </summary>
			public int EndAtFloor = 99999999;

			public int MinWidth = 1;
		}
	}
}
