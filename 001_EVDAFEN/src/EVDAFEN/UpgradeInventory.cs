/*
 * Keeps the level of each upgrade in a dictionary, where any upgrade without an entry reads as
 * level 0, and records which upgrade was set last and when. SetLevel writes a level and stamps the
 * latest type and time, and ResetAll clears everything back to no levels. Serialize writes each
 * level under its enum name, plus two reserved keys for the latest type and time. Deserialize
 * resets first and then reads those keys back. GetLevel<T> goes through a static table from
 * upgrade data type to upgrade.
 */
using System;
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// The level the player has bought of each upgrade; 0 means not unlocked.
	/// </summary>
	public class UpgradeInventory
	{
		/// <summary>
		/// Which upgrade each upgrade data type belongs to (for GetLevel&lt;T&gt;).
		/// </summary>
		private static readonly Dictionary<Type, Upgrades> _upgradesByDataType = new Dictionary<Type, Upgrades>
		{
			{ typeof(MagnetUpgradeData), Upgrades.Magnet },
			{ typeof(UmbrellaUpgradeData), Upgrades.Umbrella },
			{ typeof(WallWalkingUpgradeData), Upgrades.WallWalking },
			{ typeof(CartwheelUpgradeData), Upgrades.Cartwheel },
			{ typeof(BigCoinUpgradeData), Upgrades.BigCoin },
			{ typeof(CoinValueUpgradeData), Upgrades.CoinValue },
			{ typeof(SlowerCollapseUpgradeData), Upgrades.SlowerCollapse },
			{ typeof(IncreasedStartFloorUpgradeData), Upgrades.IncreasedStartFloor }
		};

		/// <summary>
		/// Only upgrades given through SetLevel or Deserialize have an entry here.
		/// </summary>
		private Dictionary<Upgrades, int> _levels = new Dictionary<Upgrades, int>();

		public UpgradeInventory()
		{
			ResetAll();
		}

		public DateTime LatestUpgradeTime
		{
			get;
			private set;
		}

		public Upgrades LatestUpgradeType
		{
			get;
			private set;
		}

		/// <summary>
		/// The lowest level among the shop's powerups (tower upgrades not counted); 0 while any is still locked.
		/// </summary>
		public int LowestCommonUpgradeLevel
		{
			get
			{
				// Starts at int.MaxValue so that the first counted powerup sets the minimum.
				int lowest = int.MaxValue;
				foreach (PowerupDatabase.PowerupData powerup in ScriptableDatabase<PowerupDatabase>.Instance.Powerups)
				{
					if (powerup.UpgradeId != Upgrades.SubHeader && !powerup.isTowerUpgrade)
					{
						lowest = Math.Min(lowest, GetLevel(powerup.UpgradeId));
					}
				}
				// int.MaxValue is left only when no powerup counts, which gives 0. For example,
				// levels 2, 0 and 3 give 0.
				return lowest == int.MaxValue ? 0 : lowest;
			}
		}

		public void SetLevel(Upgrades pUpgrade, int pLevel)
		{
			_levels[pUpgrade] = pLevel;
			LatestUpgradeTime = DateTime.Now;
			LatestUpgradeType = pUpgrade;
		}

		public int GetLevel(Upgrades pUpgrade)
		{
			int level;
			// TryGetValue leaves level at 0 when the upgrade has no entry.
			_levels.TryGetValue(pUpgrade, out level);
			return level;
		}

		/// <summary>
		/// The level of the upgrade whose data type is T, e.g. MagnetUpgradeData.
		/// </summary>
		public int GetLevel<T>()
		{
			Upgrades upgrade;
			if (!_upgradesByDataType.TryGetValue(typeof(T), out upgrade))
			{
				// A type missing from _upgradesByDataType is a programming error, so this throws
				// instead of returning 0.
				throw new ArgumentException("No upgrade uses the data type " + typeof(T));
			}
			return GetLevel(upgrade);
		}

		public void ResetAll()
		{
			_levels.Clear();
			LatestUpgradeTime = DateTimeExtensions.UnixEpoch;
			LatestUpgradeType = Upgrades.None;
		}

		public JValue Serialize()
		{
			JValue json = JValue.EmptyObject;
			foreach (var item in _levels)
			{
				json[item.Key.ToString()] = item.Value;
			}
			json["_latest_type"] = LatestUpgradeType.ToString();
			json["_latest_time"] = LatestUpgradeTime.ToUnixTime();
			return json;
		}

		public void Deserialize(JValue pJson)
		{
			// Resetting first means upgrades absent from pJson end at 0, and stale latest values
			// do not survive.
			ResetAll();

			foreach (var item in pJson.KeyValuePairs)
			{
				Upgrades upgrade;
				if (item.Key == "_latest_type")
				{
					if (Enum.TryParse((string)item.Value, out upgrade))
					{
						LatestUpgradeType = upgrade;
					}
				}
				else if (item.Key == "_latest_time")
				{
					LatestUpgradeTime = DateTimeExtensions.FromJsonUnixTime(item.Value);
				}
				else if (Enum.TryParse(item.Key, out upgrade))
				{
					_levels[upgrade] = (int)item.Value;
				}
			}
		}
	}
}
