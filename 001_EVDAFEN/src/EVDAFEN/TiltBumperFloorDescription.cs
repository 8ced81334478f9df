namespace EVDAFEN
{
	/// <summary>
	/// A bumper floor that tilts (TiltBumperFloor).
	/// </summary>
	public class TiltBumperFloorDescription : IFloorDescription
	{
		public TiltBumperFloorDescription(int pWidth)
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
		}
	}
}
