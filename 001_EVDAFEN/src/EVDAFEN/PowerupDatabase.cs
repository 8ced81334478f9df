using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The shop's powerups from every PowerupDataSet in the branding manifest, gathered in PostLoad. Each
	/// has one UpgradeLevel per level that can be bought; entries with UpgradeId SubHeader are headings.
	/// </summary>
	public class PowerupDatabase : ScriptableDatabase<PowerupDatabase>
	{
		[System.Serializable]
		public class UpgradeLevel
		{
			public string DescriptionStringId;
			public int CoinCost;
		}

		[System.Serializable]
		public class PowerupData
		{
			public Upgrades UpgradeId;
			public string IconId;
			public string NameStringId;
			public string MaxLevelDescriptionStringId;
			public int HideUntilLevel;
			public int SortOrder;
			public bool isTowerUpgrade;
			public UpgradeLevel[] UpgradeLevels;

			/// <summary>
			/// The price of going from pLevel to the next level: the live price override
			/// "powerup.&lt;UpgradeId&gt;.&lt;pLevel&gt;" if there is one, else the level's CoinCost.
			/// int.MaxValue when there is no next level.
			/// </summary>
			public int GetCoinCostForLevel(int pLevel)
			{
				if (UpgradeLevels == null || pLevel < 0 || pLevel >= UpgradeLevels.Length)
				{
					return int.MaxValue;
				}
				int price;
				if (!LiveSettingsManager.Instance.TryGetPriceOverride("powerup." + UpgradeId + "." + pLevel, out price))
				{
					price = UpgradeLevels[pLevel].CoinCost;
				}
				return price;
			}
		}

		[HideInInspector] public PowerupData[] Powerups;

		protected override void PostLoad()
		{
			List<PowerupData> powerups = new List<PowerupData>();
			if (BrandingManifest<IcyTowerBranding>.Instance.PowerupData != null)
			{
				foreach (PowerupDataSet set in BrandingManifest<IcyTowerBranding>.Instance.PowerupData)
				{
					powerups.AddRange(set.Powerups);
				}
			}
			Powerups = powerups.ToArray();
		}
	}
}
