namespace EVDAFEN
{
	/// <summary>
	/// A bumper floor that moves from side to side (BumperFloor and HorizontalMovingFloor).
	/// </summary>
	public class MovingBumperFloorDescription : IFloorDescription
	{
		public MovingBumperFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<BumperFloor>();
			pFloor.gameObject.AddComponent<HorizontalMovingFloor>();
		}
	}
}
