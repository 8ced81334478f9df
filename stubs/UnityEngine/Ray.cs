// Part of the engine stand-in: a ray (origin and normalized direction).
namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 pOrigin, Vector3 pDirection)
		{
			origin = pOrigin;
			direction = pDirection.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}
}
