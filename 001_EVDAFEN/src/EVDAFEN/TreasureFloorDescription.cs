namespace EVDAFEN
{
	/// <summary>
	/// A floor that holds treasure coins (TreasureFloor); a layout that gives no width gets a chest-sized floor.
	/// </summary>
	public class TreasureFloorDescription : IFloorDescription
	{
		private const int ChestWidth = 3;

		public TreasureFloorDescription(int pWidth)
		{
			Width = pWidth > 0 ? pWidth : ChestWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<TreasureFloor>();
		}
	}
}
