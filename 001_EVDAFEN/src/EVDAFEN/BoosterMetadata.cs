/*
 * Holds the serializable settings for one booster in the shop and pregame menu, and works out its
 * coin price, which live settings can override per booster.
 */
using System;
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;

namespace EVDAFEN
{
#region BoosterMetadata

[Serializable]
public class BoosterMetadata {
	
	public string Id;

	public string InternalReadableName;

	public string ReadableNameStringId;
	public string DescriptionStringId;
	
	public string PackageDealReadableNameStringId;
	public string PackageDealDescriptionStringId;

	public AudioClip ButtonClickSound;

	public string TrayIconName;
	public string InventoryIconName;

	public bool AvailableInShop;
	public bool AvailableInPregameMenu;

	public int CoinCost;
	
	public int PackageDealCoinCost;
	
	public int PackageDealCount;
	
	public BoosterGameplayEffect IngameEffect;
	
	public BoosterCombination Combination;

	/// <summary>
	/// Looks up an override under the key "booster." followed by Id; when none exists, the
	/// serialized CoinCost is returned unchanged.
	/// </summary>
	public int GetCoinCost() {
		int priceOverride;
		if(LiveSettingsManager.Instance.TryGetPriceOverride("booster."+Id, out priceOverride)) {
			return priceOverride;
		} else {
			return CoinCost;
		}
	}
}
#endregion
}
