/*
 * A pool of reusable objects made by a factory. The constructor fills it with the initial number of
 * objects. Take hands out a stored object; when none is stored, a pool that can grow makes a new
 * one and a pool that cannot gives default(T). Recycle stores an object, whether or not this pool
 * made it. Count is the number stored; Balance is the number taken minus the number recycled.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	public class Pool<T> :IPool<T>
	{
		private readonly Func<T> _factory;
		private readonly bool _canGrow;
		private readonly Stack<T> _items = new Stack<T>();
		private int _balance;

		public Pool(Func<T> pFactory, int pInitialSize, bool pCanGrow)
		{
			if (pFactory == null) { throw new ArgumentNullException("pFactory"); }

			_factory = pFactory;
			_canGrow = pCanGrow;

			for (int i = 0; i < pInitialSize; i++)
			{
				_items.Push(_factory());
			}
		}

		public T Take()
		{
			if (_items.Count > 0)
			{
				_balance++;
				return _items.Pop();
			}

			if (!_canGrow)
			{
				return default(T);
			}

			_balance++;
			return _factory();
		}

		public void Recycle(T pObject)
		{
			_balance--;
			_items.Push(pObject);
		}

		public int Balance
		{
			get { return _balance; }
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsEmpty
		{
			get { return _items.Count == 0; }
		}

		public bool CanTake
		{
			get { return _canGrow || _items.Count > 0; }
		}
	}
}
