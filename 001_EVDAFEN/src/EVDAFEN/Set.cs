/*
 * Wraps a HashSet so that callers get only adding, removing, membership tests, clearing, copying
 * out and enumeration. Every member forwards to the one private set.
 */
using System.Collections;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// An unordered collection holding each item once.
	/// </summary>
	public class Set<T> : IEnumerable<T>
	{
		private HashSet<T> _items = new HashSet<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		public void Add(T pItem)
		{
			// Adding an item the set already holds leaves it unchanged. HashSet.Add reports this
			// with false, and that result is dropped here.
			_items.Add(pItem);
		}

		public bool Remove(T pItem)
		{
			return _items.Remove(pItem);
		}

		public bool Contains(T pItem)
		{
			return _items.Contains(pItem);
		}

		public void Clear()
		{
			_items.Clear();
		}

		public List<T> ToList()
		{
			// Returns a copy, so changing the list leaves the set alone. The list's order is
			// whatever order the HashSet enumerates in.
			return new List<T>(_items);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
