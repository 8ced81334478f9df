using System.Collections;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// A fixed-size array whose every slot holds a new T from the start.
	/// </summary>
	public class DefaultConstructedArray<T> : IEnumerable<T> where T : new()
	{
		private T[] _items;

		public DefaultConstructedArray(int pLength)
		{
			_items = new T[pLength];
			for (int i = 0; i < pLength; i++)
			{
				_items[i] = new T();
			}
		}

		public T this[int pIndex]
		{
			get { return _items[pIndex]; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>)_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
