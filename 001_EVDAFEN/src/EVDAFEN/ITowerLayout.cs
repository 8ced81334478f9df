namespace EVDAFEN
{
	/// <summary>
	/// Describes the tower of one game: where the floors are, what they look like and what lies on them.
	/// </summary>
	public interface ITowerLayout
	{
		int StartFloor { get; set; }

		int FullWidthInSegments { get; }

		float SegmentBaseWidth { get; }

		int MilestoneFloorSpacing { get; }

		float CoinRowSpacing { get; }

		bool IsStuntManagerEnabled { get; }

		IFloorDescription GetFloorDescription(float pHeight);

		int GetFloorLevelAtHeight(float pHeight);

		float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor);

		float GetNextFloorHeight(float pPreviousFloorHeight);

		bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation);

		bool GetPowerupForFloor(Floor pFloor);

		string GetSkinAtHeight(float pHeight);
	}
}
