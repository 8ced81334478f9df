namespace EVDAFEN
{
	/// <summary>
	/// A floor that bounces the player up (BumperFloor).
	/// </summary>
	public class BumperFloorDescription : IFloorDescription
	{
		public BumperFloorDescription(int pWidth)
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
		}
	}
}
