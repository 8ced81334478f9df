/*
 * Keeps reusable copies of one prefab by wrapping a Pool<Component>. The pool's factory
 * instantiates the prefab, parents the copy under the shared PooledGeneric container and tidies it
 * away at once. The RecyclingStrategy decides how tidying works: park the copy far off with its
 * renderer hidden, deactivate its game object, or leave it alone. Take undoes the tidying before
 * handing a copy out, Recycle repeats it before returning the copy, and every count comes from the
 * inner pool.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	public sealed class PrefabPool :IPool<Component>
	{
		private readonly RecyclingStrategy _recyclingStrategy;
		private readonly IPool<Component> _underlyingPool;
		private readonly Component _prefab;

		public PrefabPool(Component pPrefab) :this(pPrefab, 0)
		{}
		
		public PrefabPool(Component pPrefab, int pInitialCount) :this(pPrefab, pInitialCount, RecyclingStrategy.Deactivate)
		{}
		
		public PrefabPool(Component pPrefab, int pInitialCount, RecyclingStrategy pRecyclingStrategy)
		{
			if (pPrefab == null) { throw new ArgumentNullException("pPrefab"); }
			
			_prefab = pPrefab;
			// The strategy is set before the inner pool is built, because any copy MakePrefab
			// creates reads it during cleanup.
			_recyclingStrategy = pRecyclingStrategy;
			_underlyingPool = new Pool<Component>(MakePrefab, pInitialCount, true);
		}
		
		private Component MakePrefab()
		{
			Component anObj = ( Component )UnityEngine.Object.Instantiate(_prefab);
			anObj.transform.parent = PrefabPoolContainer.Get("PooledGeneric").transform;
			CleanUpPrefab(anObj);
			return anObj;
		}
		
		public Component Take()
		{
			Component anObj = _underlyingPool.Take();
			
			if (anObj != null) {
				if (_recyclingStrategy == RecyclingStrategy.Deactivate)
					anObj.gameObject.SetActive(true);
				
				// The renderer is re-enabled under every strategy, not only after SetAside hid it.
				if (anObj.renderer != null)
					anObj.renderer.enabled = true;
					
			}
			return anObj;
		}
		
		public void Recycle(Component pObject)
		{
			CleanUpPrefab(pObject);
			_underlyingPool.Recycle(pObject);
		}
		
		private void CleanUpPrefab(Component pObject)
		{
			switch (_recyclingStrategy) {
				case RecyclingStrategy.SetAside:
					// The object stays active, so its scripts keep running; it is only moved to a
					// fixed far point.
					pObject.transform.position = new Vector3(2345, 0, 0);
					if (pObject.renderer != null)
						pObject.renderer.enabled = false;
					break;
				
				case RecyclingStrategy.Deactivate:
					// Deactivate it
					pObject.gameObject.SetActive(false);
					break;
				
				case RecyclingStrategy.DoNothing:
					// Let the pooled component do what it wants
					break;
			}
		}

		public int Balance
		{
			get { return _underlyingPool.Balance; }
		}

		public int Count
		{
			get { return _underlyingPool.Count; }
		}

		public bool IsEmpty
		{
			get { return _underlyingPool.IsEmpty; }
		}

		public bool CanTake
		{
			get { return _underlyingPool.CanTake; }
		}
		
		public enum RecyclingStrategy{
			SetAside,
			Deactivate,
			DoNothing
		}
	}
}
