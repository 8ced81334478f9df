using System;
using System.Collections;
using UnityEngine;

namespace EVDAFEN
{
	public static class WWWUtility
	{
		/// <summary>
		/// Fetches pUrl, then calls pCallback with whether it came without error, and the finished WWW.
		/// </summary>
		public static void OpenURL(string pUrl, Action<bool, WWW> pCallback)
		{
			uFuga.Instance.StartCoroutine(Fetch(new WWW(pUrl), pCallback));
		}

		private static IEnumerator Fetch(WWW pWWW, Action<bool, WWW> pCallback)
		{
			yield return pWWW;
			if (pCallback != null)
			{
				pCallback(string.IsNullOrEmpty(pWWW.error), pWWW);
			}
		}
	}
}
