using System;
using System.Collections.Generic;
using System.Linq;

namespace EVDAFEN
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// The items in the order the comparison gives; equal items keep their order.
		/// </summary>
		public static IEnumerable<T> Sorted<T>(this IEnumerable<T> pSource, Comparison<T> pComparison)
		{
			return pSource.OrderBy(item => item, Comparer<T>.Create(pComparison)).ToList();
		}

		/// <summary>
		/// A random item; the default value when the list is empty.
		/// </summary>
		public static T Choose<T>(this IList<T> pList)
		{
			if (pList.Count == 0)
			{
				return default(T);
			}
			return pList[UnityEngine.Random.Range(0, pList.Count)];
		}

		public static string Join<T>(string pSeparator, IEnumerable<T> pItems)
		{
			return string.Join(pSeparator, pItems);
		}

		/// <summary>
		/// Copies every entry of the source into the target; the source's value wins on equal keys.
		/// </summary>
		public static void InplaceMerge<TKey, TValue>(this Dictionary<TKey, TValue> pTarget, Dictionary<TKey, TValue> pSource)
		{
			foreach (var item in pSource)
			{
				pTarget[item.Key] = item.Value;
			}
		}
	}
}
