// Part of the engine stand-in: the space a transform operation works in.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
