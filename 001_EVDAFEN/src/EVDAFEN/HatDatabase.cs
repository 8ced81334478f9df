using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The hats of every HatDataSet in the branding manifest, gathered in PostLoad; DefaultHat is the one
	/// the manifest names as default.
	/// </summary>
	public class HatDatabase : ScriptableDatabase<HatDatabase>
	{
		[System.Serializable]
		public class HatData
		{
			public string Id;
			public string IconId;
			public string NameStringId;
			public string DescriptionStringId;
			// Set when the hat comes with another product (e.g. "100kcoins") instead of being sold for coins.
			public string OtherProductReference;
			public int CoinCostValue;
			public int LevelLock;
			public bool AvailableInShop = true;
			public bool Locked;

			/// <summary>
			/// The live price override "hat.&lt;Id&gt;" if there is one, else CoinCostValue.
			/// </summary>
			public int GetCoinCost()
			{
				int price;
				if (!LiveSettingsManager.Instance.TryGetPriceOverride("hat." + Id, out price))
				{
					price = CoinCostValue;
				}
				return price;
			}
		}

		[HideInInspector] public HatData[] AvailableHats;
		[HideInInspector] public HatData DefaultHat;

		protected override void PostLoad()
		{
			List<HatData> hats = new List<HatData>();
			IcyTowerBranding branding = BrandingManifest<IcyTowerBranding>.Instance;
			if (branding.HatSets != null)
			{
				foreach (HatDataSet set in branding.HatSets)
				{
					hats.AddRange(set.Hats);
				}
			}
			AvailableHats = hats.ToArray();

			DefaultHat = hats.Find(delegate(HatData pHat) { return pHat.Id == branding.DefaultHatId; });
			if (DefaultHat == null)
			{
				Debug.LogError("Default hat " + branding.DefaultHatId + " is in no hat set");
			}
		}

		/// <summary>
		/// Hats in the shop with a price above zero; ownership is ignored.
		/// </summary>
		public int GetTotalPurchasableCount()
		{
			int result = 0;
			foreach (HatData hat in AvailableHats)
			{
				if (hat.AvailableInShop && hat.GetCoinCost() > 0)
				{
					result++;
				}
			}
			return result;
		}
	}
}
