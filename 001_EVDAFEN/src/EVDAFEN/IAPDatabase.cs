using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The store's products: coin packs and one-off special unlocks, each with its store product id.
	/// </summary>
	public class IAPDatabase : ScriptableDatabase<IAPDatabase>
	{
		[System.Serializable]
		public class SpecialUnlock
		{
			public string ProductId;
			public string IconId;
			public string NameStringId;
			public string DescriptionStringId;
			// The hat that comes with the product, if any.
			public string HatId;
			public int HideUntilLevel;
			// The store price tier (1 = the cheapest price point).
			public int PriceTier;
		}

		[System.Serializable]
		public class CoinPack
		{
			public string ProductId;
			public string IconId;
			public string NameStringId;
			public string DescriptionStringId;
			public int CoinsCount;
			public int PriceTier;

			/// <summary>
			/// The live coin count override for ProductId if there is one, else CoinsCount.
			/// </summary>
			public int ActualCoinsCount
			{
				get
				{
					int coins;
					if (!LiveSettingsManager.Instance.TryGetCoinIAPValueOverride(ProductId, out coins))
					{
						coins = CoinsCount;
					}
					return coins;
				}
			}
		}

		public SpecialUnlock StarterPack;
		public SpecialUnlock PermanentDoubleCoins;
		public SpecialUnlock PermanentStartFloor;
		public SpecialUnlock OfferWall;
		public SpecialUnlock LikeOnFacebook;
		public SpecialUnlock FollowOnTwitter;
		public SpecialUnlock HatAnd100k;

		public CoinPack[] CoinPacks;

		/// <summary>
		/// The coin packs, largest first.
		/// </summary>
		public IEnumerable<CoinPack> GetSortedCoinPacks()
		{
			List<CoinPack> packs = new List<CoinPack>(CoinPacks);
			packs.Sort(delegate(CoinPack a, CoinPack b) { return b.ActualCoinsCount.CompareTo(a.ActualCoinsCount); });
			return packs;
		}
	}
}
