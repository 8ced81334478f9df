// Part of the engine stand-in: the result of a raycast (no physics runs here).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}
}
