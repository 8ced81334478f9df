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
		private const float FloorSpacing = 4.71f;
		private const float CoinFormationSpacing = 0.9f;

		private FloorSection _currentFloorSection;

		public int StartFloor
		{
			get;
			set;
		}

		private static readonly CoinFormation[] CoinFormations = new CoinFormation[5]
		{
			new CoinFormation(0.9f, new float[8]
			{
				-1f, 0f, 1f, 0f, -1f, 2f, 1f, 2f
			}),
			new CoinFormation(0.9f, new float[6]
			{
				-2f, 0f, 0f, 0f, 2f, 0f
			}),
			new CoinFormation(0.9f, new float[12]
			{
				-2f, 0f, 0f, 0f, 2f, 0f, -2f, 2f, 0f, 2f,
				2f, 2f
			}),
			new CoinFormation(0.9f, new float[10]
			{
				-2f, 0f, 0f, 0f, 2f, 0f, -1f, 2f, 1f, 2f
			}),
			new CoinFormation(0.9f, new float[6]
			{
				-1f, 0f, 1f, 0f, 0f, 2f
			})
		};

		private static readonly GimmickSpawnData _normalSpawnDefinition = new GimmickSpawnData
		{
			EndAtFloor = int.MaxValue,
			MinSectionLength = 5,
			MaxSectionLength = 25,
			MaxSectionLengthAtFloor = int.MaxValue,
			Weight = 1f,
			Factory = (int w) => new NormalFloorDescription(w)
		};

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
			int num = GetFloorLevelAtHeight(pHeight) % 700;
			if (num < 100)
			{
				return "Stone";
			}
			if (num < 200)
			{
				return "Snow";
			}
			if (num < 300)
			{
				return "Metal";
			}
			if (num < 400)
			{
				return "Awning";
			}
			if (num < 500)
			{
				return "Laser";
			}
			if (num < 600)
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
			if (floorLevel > 1000 && floorLevel % 2 == 1)
			{
				float num = Mathf.Clamp((float)(floorLevel - 1000) / 500f, 0f, 1f);
				if (UnityEngine.Random.value <= num)
				{
					return 0;
				}
			}
			int num2;
			int num3;
			if (floorLevel < 50)
			{
				num2 = 7;
				num3 = Mathf.RoundToInt(Mathf.Lerp(15f, 9f, (float)floorLevel / 50f));
			}
			else if (floorLevel < 200)
			{
				num2 = 6;
				num3 = Mathf.RoundToInt(Mathf.Lerp(13f, 7f, (float)(floorLevel - 50) / 150f));
			}
			else if (floorLevel < 300)
			{
				num2 = 5;
				num3 = Mathf.RoundToInt(Mathf.Lerp(9f, 6f, (float)(floorLevel - 200) / 100f));
			}
			else if (floorLevel < 500)
			{
				num2 = 4;
				num3 = Mathf.RoundToInt(Mathf.Lerp(7f, 4f, (float)(floorLevel - 300) / 200f));
			}
			else if (floorLevel < 750)
			{
				num2 = 3;
				num3 = Mathf.RoundToInt(Mathf.Lerp(7f, 4f, (float)(floorLevel - 500) / 250f));
			}
			else if (floorLevel < 1000)
			{
				num2 = 3;
				num3 = Mathf.RoundToInt(Mathf.Lerp(6f, 3f, (float)(floorLevel - 750) / 250f));
			}
			else if (floorLevel < 1500)
			{
				num2 = 2;
				num3 = Mathf.RoundToInt(Mathf.Lerp(4f, 2f, (float)(floorLevel - 1000) / 500f));
			}
			else
			{
				num2 = (num3 = 2);
			}
			return UnityEngine.Random.Range(num2, num3 + 1);
		}

		/// <summary>
		/// Gets a description of how the floor should be laid out at a certain height.
		/// </summary>
		public virtual IFloorDescription GetFloorDescription(float pHeight)
		{
			int floorLevelAtHeight = GetFloorLevelAtHeight(pHeight);
			if (floorLevelAtHeight > StartFloor && floorLevelAtHeight <= StartFloor + 2)
			{
				return MissingFloorDescription.StaticInstance;
			}
			if (floorLevelAtHeight % MilestoneFloorSpacing == 0 || floorLevelAtHeight == StartFloor)
			{
				return new NormalFloorDescription(FullWidthInSegments);
			}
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
			if (_currentFloorSection == null || pLevel < _currentFloorSection.StartFloor)
			{
				_currentFloorSection = new FloorSection
				{
					SpawnData = NormalSpawnDefinition,
					Height = 60,
					StartFloor = pLevel
				};
			}
			if (_currentFloorSection.StartFloor + _currentFloorSection.Height - 1 < pLevel)
			{
				GimmickSpawnData gimmickSpawnData = (_currentFloorSection.SpawnData == NormalSpawnDefinition) ? GetRandomSpawnData(pLevel) : NormalSpawnDefinition;
				int pHeight;
				if (gimmickSpawnData != NormalSpawnDefinition)
				{
					float num = Mathf.Clamp01((float)(pLevel - gimmickSpawnData.BeginAtFloor) / (float)(gimmickSpawnData.MaxSectionLengthAtFloor - gimmickSpawnData.BeginAtFloor));
					int num2 = (int)((float)gimmickSpawnData.MinSectionLength + num * (float)(gimmickSpawnData.MaxSectionLength - gimmickSpawnData.MinSectionLength));
					pHeight = UnityEngine.Random.Range(gimmickSpawnData.MinSectionLength, num2);
				}
				else
				{
					pHeight = UnityEngine.Random.Range(gimmickSpawnData.MinSectionLength, gimmickSpawnData.MaxSectionLength);
				}
				_currentFloorSection = new FloorSection
				{
					Height = pHeight,
					SpawnData = gimmickSpawnData,
					StartFloor = pLevel
				};
			}
		}

		private GimmickSpawnData GetRandomSpawnData(int pLevel)
		{
			List<GimmickSpawnData> list = new List<GimmickSpawnData>();
			float num = 0f;
			GimmickSpawnData[] gimmickSpawnDefinitions = GimmickSpawnDefinitions;
			foreach (GimmickSpawnData gimmickSpawnData in gimmickSpawnDefinitions)
			{
				if (gimmickSpawnData.BeginAtFloor <= pLevel && gimmickSpawnData.EndAtFloor >= pLevel)
				{
					list.Add(gimmickSpawnData);
					num += gimmickSpawnData.Weight;
				}
			}
			float num2 = UnityEngine.Random.value * num;
			foreach (GimmickSpawnData item in list)
			{
				num2 -= item.Weight;
				if (num2 <= 0f)
				{
					return item;
				}
			}
			return NormalSpawnDefinition;
		}

		public void PostSetupFloor(Floor pFloor)
		{
		}

		public bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation)
		{
			int floorLevelAtHeight = GetFloorLevelAtHeight(pFloor.Height);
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
			return floorLevelAtHeight % 24 == 22;
		}

		public int GetFloorLevelAtHeight(float pHeight)
		{
			return Mathf.FloorToInt((pHeight + 0.1f) / 4.71f) + StartFloor;
		}

		public float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor = false)
		{
			if (pIgnoreStartFloor)
			{
				return (float)pFloorLevel * 4.71f;
			}
			return (float)(pFloorLevel - StartFloor) * 4.71f;
		}

		public float GetNextFloorHeight(float pPreviousFloorHeight)
		{
			return pPreviousFloorHeight + 4.71f;
		}

		public float SegmentBaseWidth => 1f;

		public int FullWidthInSegments => 20;

		public int MilestoneFloorSpacing => 50;

		public float CoinRowSpacing => FloorSpacing;

		public bool IsStuntManagerEnabled => true;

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

			public int Height;

			public GimmickSpawnData SpawnData;
		}

		/// <summary>
		/// Describes when and how often a gimmick section may appear.
		/// </summary>
		protected class GimmickSpawnData
		{
			public int MinSectionLength;

			public int MaxSectionLength;

			public int MaxSectionLengthAtFloor;

			public float Weight;

			public int BeginAtFloor;

			public Func<int, IFloorDescription> Factory;

			public int EndAtFloor = 99999999;

			public int MinWidth = 1;
		}
	}
}
