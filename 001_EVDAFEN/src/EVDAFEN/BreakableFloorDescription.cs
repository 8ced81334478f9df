namespace EVDAFEN
{
	/// <summary>
	/// A floor that breaks after the player lands on it (BreakingFloor).
	/// </summary>
	public class BreakableFloorDescription : IFloorDescription
	{
		public BreakableFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<BreakingFloor>();
		}
	}
}
