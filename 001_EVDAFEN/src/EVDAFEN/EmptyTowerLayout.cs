using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A blank tower layout.
	/// </summary>
	public class EmptyTowerLayout : ITowerLayout
	{
		private TowerSkinProxy _skin;

		public int StartFloor
		{
			get;
			set;
		}

		public string GetSkinAtHeight(float pHeight)
		{
			return "Stone";
		}

		/// <summary>
		/// Gets a floor description for the given height.  Always a missing floor.
		/// </summary>
		public IFloorDescription GetFloorDescription(float pHeight)
		{
			return MissingFloorDescription.StaticInstance;
		}

		/// <summary>
		/// Gets a coin formation for a given floor.
		/// </summary>
		/// <param name="pFloor">The floor to generate coins for.</param>
		/// <param name="pFormation">The coins for this floor. (null if no coins)</param>
		/// <returns>True if we generated coins; else false</returns>
		public bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation)
		{
			pFormation = null;
			return false;
		}

		/// <summary>
		/// Gets powerup info for a given floor.
		/// </summary>
		/// <param name="pFloor">The floor to get powerup info for.</param>
		/// <returns>True iff we should generate a powerup for that floor.</returns>
		public bool GetPowerupForFloor(Floor pFloor)
		{
			return false;
		}

		/// <summary>
		/// Gets the floor number at the given height.  Always zero.
		/// </summary>
		public int GetFloorLevelAtHeight(float pHeight)
		{
			return 0;
		}

		/// <summary>
		/// Gets the floor after one with the provided height.  Always float.MaxValue.
		/// </summary>
		public float GetNextFloorHeight(float pPreviousFloorHeight)
		{
			return float.MaxValue;
		}

		public float SegmentBaseWidth => 1f;

		public int FullWidthInSegments => 20;

		public int MilestoneFloorSpacing => 50;

		public int GetCoinTypeCountForHeight(float originalHeight)
		{
			return 1;
		}

		public float CoinRowSpacing => 2f;

		public float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor = false)
		{
			return 0f;
		}

		public bool IsStuntManagerEnabled => false;
	}
}
