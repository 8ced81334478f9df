namespace EVDAFEN
{
	/// <summary>
	/// A plain floor, at a given position or (when none is given) where the level generator places it.
	/// </summary>
	public class NormalFloorDescription : IFloorDescription
	{
		public NormalFloorDescription(int pWidth)
		{
			Width = pWidth;
		}

		public NormalFloorDescription(int pWidth, float pPosition)
		{
			Width = pWidth;
			Position = pPosition;
		}

		/// <summary>
		/// Width in segments.
		/// </summary>
		public int Width { get; private set; }

		/// <summary>
		/// Horizontal position of the floor's left edge; null when the layout leaves it to the generator.
		/// </summary>
		public float? Position { get; private set; }

		public void Decorate(Floor pFloor)
		{
		}
	}
}
