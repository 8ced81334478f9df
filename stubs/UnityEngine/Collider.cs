// Part of the engine stand-in: a collider; no physics runs, so rays hit nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }

		public bool Raycast(Ray pRay, out RaycastHit pHitInfo, float pDistance)
		{
			pHitInfo = new RaycastHit();
			return false;
		}
	}
}
