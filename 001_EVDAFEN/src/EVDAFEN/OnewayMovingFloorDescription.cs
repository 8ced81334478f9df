namespace EVDAFEN
{
	/// <summary>
	/// A floor that moves in one direction (OnewayMovingFloor).
	/// </summary>
	public class OnewayMovingFloorDescription : IFloorDescription
	{
		public OnewayMovingFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<OnewayMovingFloor>();
		}
	}
}
