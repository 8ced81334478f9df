using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// A pool that hands out its items in random order.
	/// </summary>
	public class RandomizedPool<T>
	{
		private List<T> _items = new List<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsEmpty
		{
			get { return _items.Count == 0; }
		}

		public void Recycle(T pItem)
		{
			_items.Add(pItem);
		}

		/// <summary>
		/// Removes a random item and returns it.
		/// </summary>
		public T Take()
		{
			if (_items.Count == 0)
			{
				throw new InvalidOperationException("The pool is empty");
			}

			// Move the last item into the taken one's place, so nothing else has to shift.
			int index = UnityEngine.Random.Range(0, _items.Count);
			T item = _items[index];
			int last = _items.Count - 1;
			_items[index] = _items[last];
			_items.RemoveAt(last);
			return item;
		}
	}
}
