namespace EVDAFEN
{
	/// <summary>
	/// A floor that fades in and out (GhostFloor).
	/// </summary>
	public class GhostFloorDescription : IFloorDescription
	{
		public GhostFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		public void Decorate(Floor pFloor)
		{
			pFloor.gameObject.AddComponent<GhostFloor>();
		}
	}
}
