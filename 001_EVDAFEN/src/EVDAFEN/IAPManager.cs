/*
 * In-app purchases of coin packs and special unlocks, and the hint to buy coins. Purchases go to
 * the store (StoreStandIn here, which answers every purchase as not paid); what a paid purchase
 * grants is given to the active profile and saved.
 */
using System;

namespace EVDAFEN
{
	public class IAPManager
	{
		/// <summary>
		/// The coins that come with the hat of the HatAnd100k unlock.
		/// </summary>
		private const int HatAnd100kCoins = 100000;

		private static IAPManager _instance;

		public static IAPManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new IAPManager();
				}

				return _instance;
			}
		}

		/// <summary>
		/// When pCost is more than the player has, asks whether to buy coins, opens the coins tab of
		/// pContainer on yes, and returns true; otherwise does nothing and returns false.
		/// </summary>
		public bool ShowBuyCoinsHint(int pCost, MenuStateCollection pMenu, TabbedContainer pContainer)
		{
			int balance = PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance;
			if (pCost <= balance)
			{
				return false;
			}

			string message = LanguageManager.Instance.GetText("ms_buycoins_hint", pCost - balance);
			pMenu.ShowPopup("Message", MessagePopup.Parameters.MakeYesNo(message, delegate(int pButton)
			{
				// Button 1 is "yes"
				if (pButton == 1)
				{
					OpenCoinsTab(pContainer);
				}
				return false;
			}));

			return true;
		}

		public void PurchaseSpecialUnlock(IAPDatabase.SpecialUnlock pUnlock, Action<bool> pOnDone)
		{
			StoreStandIn.Purchase(pUnlock.ProductId, delegate(bool pPaid)
			{
				if (pPaid)
				{
					GrantSpecialUnlock(pUnlock);
				}

				if (pOnDone != null)
				{
					pOnDone(pPaid);
				}
			});
		}

		public void PurchaseCoinPack(IAPDatabase.CoinPack pPack, Action<bool> pOnDone)
		{
			StoreStandIn.Purchase(pPack.ProductId, delegate(bool pPaid)
			{
				if (pPaid)
				{
					PlayerProfileRegistry.Instance.ActiveProfile.GiveBonusCoins(pPack.ActualCoinsCount);
					RecordPurchase(pPack.ProductId, pPack.ActualCoinsCount, pPack.PriceTier);
				}

				if (pOnDone != null)
				{
					pOnDone(pPaid);
				}
			});
		}

		private void GrantSpecialUnlock(IAPDatabase.SpecialUnlock pUnlock)
		{
			IAPDatabase database = ScriptableDatabase<IAPDatabase>.Instance;
			PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
			int coins = 0;

			if (pUnlock == database.StarterPack)
			{
				profile.OwnsStarterPack = true;
				LiveSettingsManager.StarterPackSettings pack = LiveSettingsManager.Instance.StarterPack;
				coins = pack.Coins;
				if (pack.Items != null)
				{
					profile.GiveItems(pack.Items);
				}
			}
			else if (pUnlock == database.PermanentDoubleCoins)
			{
				profile.OwnsPermanentDoubleCoinUnlock = true;
			}
			else if (pUnlock == database.PermanentStartFloor)
			{
				profile.OwnsPermanentHigherStartFloorUnlock = true;
			}
			else if (pUnlock == database.HatAnd100k)
			{
				coins = HatAnd100kCoins;
			}

			if (!string.IsNullOrEmpty(pUnlock.HatId))
			{
				profile.ClothingInventory.GiveHat(pUnlock.HatId);
			}

			if (coins > 0)
			{
				profile.GiveBonusCoins(coins);
			}

			RecordPurchase(pUnlock.ProductId, coins, pUnlock.PriceTier);
		}

		/// <summary>
		/// Logs a real-money purchase, which also stamps the profile's purchase dates, adds its
		/// price tier to the profile and saves the profiles.
		/// </summary>
		private void RecordPurchase(string pProductId, int pCoins, int pPriceTier)
		{
			IcyTowerMetrics.LogRealmoneyPurchase(pProductId, pCoins, pPriceTier);
			PlayerProfileRegistry.Instance.ActiveProfile.OnPurchase(pPriceTier);
			PlayerProfileRegistry.Instance.SaveProfiles();
		}

		private void OpenCoinsTab(TabbedContainer pContainer)
		{
			foreach (TabPage page in pContainer.TabPages)
			{
				if (page is CoinsTabPage)
				{
					pContainer.SwitchToPage(page);
					return;
				}
			}
		}
	}
}
