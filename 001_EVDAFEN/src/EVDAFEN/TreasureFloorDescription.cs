namespace EVDAFEN
{
	/// <summary>
	/// A floor that holds treasure coins (TreasureFloor).
	/// </summary>
	public class TreasureFloorDescription : IFloorDescription
	{
		public TreasureFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }
	}
}
