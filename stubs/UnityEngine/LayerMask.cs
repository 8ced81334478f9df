// Part of the engine stand-in: a bit mask of layers.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask pMask) { return pMask.value; }
	}
}
