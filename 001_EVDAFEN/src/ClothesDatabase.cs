/*
 * Builds the clothing catalogue by gathering every ClothesDataSet from the branding manifest into
 * per-slot arrays during PostLoad. Item prices come from GetCoinCost, which lets a live price
 * override replace the stored cost. The shop counters then use those arrays and prices to count
 * affordable items for a profile or all priced items. The arrays must have been filled by PostLoad
 * before the lookups and counters are used.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

public class ClothesDatabase : ScriptableDatabase<ClothesDatabase>
{
	public enum ClothingSlot
{
	Shirt,
	Pants,
	Skin
}
#region DataFormat
	[System.Serializable]
	public class ClothingColorData {
		public ClothingSlot Slot;
		public string IconId;
		public string NameStringId;
		public string DescriptionStringId;
		public int ColorIndex;
		public int CoinCostValue;
		public int LevelLock;
		public bool AvailableInShop = true;
		
		/// <summary>
		/// Builds the override key from the slot prefix and the colour index. A shirt with
		/// ColorIndex 3 looks up "shirt.3", and without an override it returns CoinCostValue.
		/// </summary>
		public int GetCoinCost() {
			// Check if we have a price override
			string pricePrefix = string.Empty;
			switch(Slot)
			{
			case ClothingSlot.Shirt:
				pricePrefix = "shirt.";
				break;
			case ClothingSlot.Pants:
				pricePrefix = "pants.";
				break;
			case ClothingSlot.Skin:
				pricePrefix = "skin.";
				break;
			}
			
			int pricingValueKey;
			if(!LiveSettingsManager.Instance.TryGetPriceOverride(pricePrefix + ColorIndex.ToString(), out pricingValueKey))
				pricingValueKey = CoinCostValue;
			
			return pricingValueKey;
		}
	}
	
	[HideInInspector] public ClothingColorData[] AllShirts;
	[HideInInspector] public ClothingColorData[] AllPants;
	[HideInInspector] public ClothingColorData[] AllSkins;
	
#endregion
	protected override void PostLoad() {
		
		List<ClothingColorData> shirtColors = new List<ClothingColorData>();
		List<ClothingColorData> pantColors = new List<ClothingColorData>();
		List<ClothingColorData> skinColors = new List<ClothingColorData>();
		
		// With no ClothingSets, all three arrays end up empty rather than null.
		if(BrandingManifest<IcyTowerBranding>.Instance.ClothingSets != null) {
			foreach(ClothesDataSet set in BrandingManifest<IcyTowerBranding>.Instance.ClothingSets) {
				foreach(ClothingColorData clothingItem in set.Items) {
					if (clothingItem.Slot == ClothingSlot.Shirt) { shirtColors.Add(clothingItem);
					} else if (clothingItem.Slot == ClothingSlot.Pants) { pantColors.Add(clothingItem);
					} else if (clothingItem.Slot == ClothingSlot.Skin) { skinColors.Add(clothingItem);
					}
				}
			}
		}
		AllShirts = shirtColors.ToArray();
		AllPants = pantColors.ToArray();
		AllSkins = skinColors.ToArray();
	}
	/// <summary>
	/// Linear scan returning the first skin with a matching ColorIndex, or null if none matches.
	/// </summary>
	public ClothingColorData GetSkinData(int pColor)
    {
        for (int i = 0; i < AllSkins.Length; i++)
        {
            if (AllSkins[i].ColorIndex == pColor)
                return AllSkins[i];
        }
        return null;
	}
	
	/// <summary>
	/// An item counts if it is in the shop, not owned, its current price fits the balance and its
	/// LevelLock is at most the player level. For example, with 100 coins at level 4, an unowned
	/// shirt costing 80 with LevelLock 5 is not counted.
	/// </summary>
	public int GetAffordableItemsCount(PlayerProfile pProfile) {
		int result = 0;
		foreach(ClothingColorData shirtData in AllShirts) {
			if(!shirtData.AvailableInShop)
				continue;
			if(!pProfile.ClothingInventory.HasShirtColor(shirtData.ColorIndex) && pProfile.CoinBalance >= shirtData.GetCoinCost() && shirtData.LevelLock <= pProfile.PlayerLevel)
				++result;
		}
		
		foreach(ClothingColorData pantData in AllPants) {
			if(!pantData.AvailableInShop)
				continue;
			if(!pProfile.ClothingInventory.HasPantsColor(pantData.ColorIndex) && pProfile.CoinBalance >= pantData.GetCoinCost() && pantData.LevelLock <= pProfile.PlayerLevel)
				++result;
		}

		foreach(ClothingColorData skinData in AllSkins) {
			if(!skinData.AvailableInShop)
				continue;
			if(!pProfile.ClothingInventory.HasSkinColor(skinData.ColorIndex) && pProfile.CoinBalance >= skinData.GetCoinCost() && skinData.LevelLock <= pProfile.PlayerLevel)
				++result;
		}
		
		return result;
	}
	
	public int GetTotalPurchasableCount() {
		return GetTotalPurchasableCount(ClothingSlot.Pants) 
				+ GetTotalPurchasableCount(ClothingSlot.Shirt)
				+ GetTotalPurchasableCount(ClothingSlot.Skin);
	}
	
	/// <summary>
	/// Ownership is ignored here; only shop items priced above zero count, so free items are
	/// excluded.
	/// </summary>
	public int GetTotalPurchasableCount(ClothingSlot pSlot) {
		int result = 0;
		
		switch(pSlot) {
		case ClothingSlot.Pants:
			for(int i = 0; i < AllPants.Length; ++i) {
				if (AllPants[i].AvailableInShop && AllPants[i].GetCoinCost() > 0) result++;
			}
			break;
		case ClothingSlot.Shirt:
			for(int i = 0; i < AllShirts.Length; ++i) {
				if (AllShirts[i].AvailableInShop && AllShirts[i].GetCoinCost() > 0) result++;
			}
			break;
		case ClothingSlot.Skin:
			for(int i = 0; i < AllSkins.Length; ++i) {
				if (AllSkins[i].AvailableInShop && AllSkins[i].GetCoinCost() > 0) result++;
			}
			break;
		}
		
		return result;
	}
}
