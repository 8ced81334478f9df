// Part of the engine stand-in: an axis-aligned box held as centre and extents (half the size).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }

		public Vector3 size
		{
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}
	}
}
