namespace EVDAFEN
{
	/// <summary>
	/// A floor that moves from side to side (HorizontalMovingFloor).
	/// </summary>
	public class HorizontalMovingFloorDescription : IFloorDescription
	{
		public HorizontalMovingFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<HorizontalMovingFloor>();
		}
	}
}
