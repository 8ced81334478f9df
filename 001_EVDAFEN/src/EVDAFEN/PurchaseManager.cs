/*
 * Restores the player's earlier purchases from the store (StoreStandIn here, which restores
 * nothing) and reports the outcome.
 */
using System;

namespace EVDAFEN
{
	public class PurchaseManager
	{
		private static PurchaseManager _instance;

		/// <summary>
		/// Raised when a restore ends; the argument tells whether it succeeded.
		/// </summary>
		public event Action<bool> PurchasesRestored;

		public static PurchaseManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new PurchaseManager();
				}

				return _instance;
			}
		}

		/// <summary>
		/// The store stand-in holds no purchases, so nothing was ever bought.
		/// </summary>
		public bool HasPurchasedAnything()
		{
			return false;
		}

		public void RestorePurchases()
		{
			StoreStandIn.RestorePurchases(delegate(bool pSuccess)
			{
				if (PurchasesRestored != null)
				{
					PurchasesRestored(pSuccess);
				}
			});
		}
	}
}
