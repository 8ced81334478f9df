// Part of the engine stand-in: the stage of a touch.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}
}
