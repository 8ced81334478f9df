using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// A queue of floors that have been Recycled() after the player jumped
	/// off of them.  This queue is segregated by the number of segments
	/// wide each floor is.  Since each floor can only contain a number of
	/// segments that are limited by the column width mask, this allows us
	/// to quickly get the next floor of any given width without rummaging
	/// through the trash can.
	/// </summary>
	public class CompletedFloorPool
	{
		/// <summary>
		/// One floor must be present for us to allow taking it.
		/// </summary>
		protected const int MinimumFloorsToAllowTaking = 1;

		/// <summary>
		/// A map from segment width (in segments) to the pool
		/// containing floors of that width.
		/// </summary>
		protected Dictionary<int, RandomizedPool<Floor>> _pools = new Dictionary<int, RandomizedPool<Floor>>();

		/// <summary>
		/// Puts the floor into the correct pool.
		/// </summary>
		public void PoolFloor(Floor pFloor)
		{
			int segmentWidth = pFloor.SegmentMetadata.Count;
			RandomizedPool<Floor> pool = null;
			if (!_pools.TryGetValue(segmentWidth, out pool))
			{
				pool = new RandomizedPool<Floor>();
				_pools.Add(segmentWidth, pool);
			}
			pool.Recycle(pFloor);
		}

		/// <summary>
		/// If any floor of the given width exists, that floor is returned.
		/// </summary>
		/// <param name="pSegmentWidth">The width of the floor to get at this time</param>
		/// <returns>null if there are no floors of that width; else a floor.</returns>
		public Floor GetFloor(int pSegmentWidth)
		{
			if (!_pools.TryGetValue(pSegmentWidth, out RandomizedPool<Floor> pool))
			{
				return null;
			}
			if (pool.Count < MinimumFloorsToAllowTaking)
			{
				return null;
			}
			return pool.Take();
		}

		public void Clear()
		{
			foreach (KeyValuePair<int, RandomizedPool<Floor>> pool in _pools)
			{
				while (!pool.Value.IsEmpty)
				{
					global::UnityEngine.Object.Destroy(pool.Value.Take());
				}
			}
		}
	}
}
