/*
 * Contract for making floors of a segment width and label, recycling them, and clearing them.
 */
namespace EVDAFEN
{
	public interface IFloorGenerator
	{
		FloorSkin FloorSkin { get; }

		Floor GenerateFloor(int pSegmentWidth, string pLabel);

		void RecycleFloor(Floor pFloor);

		void ClearFloors();
	}
}
