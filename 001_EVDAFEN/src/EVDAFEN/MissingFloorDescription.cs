/*
 * A single shared description with width 0, so the level generator skips its height and builds no
 * floor; Decorate has nothing to add.
 */
namespace EVDAFEN
{
	/// <summary>
	/// No floor at this height.
	/// </summary>
	public class MissingFloorDescription : IFloorDescription
	{
		private static readonly MissingFloorDescription _staticInstance = new MissingFloorDescription();

		private MissingFloorDescription()
		{
		}

		public static MissingFloorDescription StaticInstance
		{
			get { return _staticInstance; }
		}

		public int Width
		{
			get { return 0; }
		}

		public void Decorate(Floor pFloor)
		{
		}
	}
}
