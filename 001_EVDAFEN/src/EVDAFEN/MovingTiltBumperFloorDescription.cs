namespace EVDAFEN
{
	/// <summary>
	/// A tilting bumper floor that moves from side to side (TiltBumperFloor and HorizontalMovingFloor).
	/// </summary>
	public class MovingTiltBumperFloorDescription : IFloorDescription
	{
		public MovingTiltBumperFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<TiltBumperFloor>();
			pFloor.gameObject.AddComponent<HorizontalMovingFloor>();
		}
	}
}
