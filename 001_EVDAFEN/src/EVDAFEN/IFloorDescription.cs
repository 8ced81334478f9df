namespace EVDAFEN
{
	/// <summary>
	/// What kind of floor a tower layout wants at a height (one class per kind of floor).
	/// </summary>
	public interface IFloorDescription
	{
		/// <summary>
		/// Width in segments; 0 for no floor.
		/// </summary>
		int Width { get; }

		/// <summary>
		/// Adds the floor behaviours this kind of floor has to a floor the level generator built.
		/// </summary>
		void Decorate(Floor pFloor);
	}
}
