/*
 * Stand-in for the platform's in-app purchase store: every purchase is answered as not paid and a
 * restore finds nothing.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	internal static class StoreStandIn
	{
		public static void Purchase(string pProductId, Action<bool> pOnDone)
		{
			Debug.Log("Store: purchase of " + pProductId + " not paid");
			pOnDone(false);
		}

		public static void RestorePurchases(Action<bool> pOnDone)
		{
			Debug.Log("Store: no purchases to restore");
			pOnDone(false);
		}
	}
}
