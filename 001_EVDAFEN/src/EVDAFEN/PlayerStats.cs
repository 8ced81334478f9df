/*
 * Holds the player's lifetime counters and a per-speedup list of highest floors, and turns them
 * into a JSON object and back. Serialize writes each counter and the list under fixed keys, and
 * Deserialize reads the same keys back into the fields. Callers count speedups from 1, but the
 * list stores them from index 0. The list grows only when a record is set, so it is as long as the
 * highest speedup ever set.
 */
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// Lifetime statistics of the player, shown on the stats screen.
	/// </summary>
	public class PlayerStats
	{
		public int SessionsStarted;
		public int SessionsQuit;
		public int TimesJumped;
		public int FloorsClimbed;
		public int HighestFall;
		public int HighestFloorWithoutCoins;
		public int LongestJumpStreakSingle;
		public int LongestJumpStreakDouble;
		public int LongestJumpStreakTriple;
		public int LongestJumpStreakQuadruple;
		public int MostCoinsUsingMagnet;
		public int MostCoinsUsingWallwalk;
		public int MostCoinsUsingUmbrella;
		public int PowerupsPickedUp;
		public int PowerupsPickedUpSingleGame;
		public int RewardTokensPickedUp;
		public int RewardTokensPickedUpSingleGame;
		public int BoosterUsesKickback;
		public int BoosterUsesRocket;
		public int BoosterUsesDoubleCoins;
		public int BoosterUsesCoinucopia;
		public int BoosterUsesPowerShower;
		public int BoosterUsesQuickFix;

		/// <summary>
		/// Highest floor reached at each speedup; entry 0 belongs to speedup 1.
		/// </summary>
		private List<int> _highestFloorsOnSpeedup = new List<int>();

		public float AverageFloorsPerSession
		{
			// Dividing by at least 1 means a player with no sessions gives no division by zero.
			// For example, FloorsClimbed 30 with SessionsStarted 0 gives 30, and with
			// SessionsStarted 3 gives 10.
			get { return (float)FloorsClimbed / Mathf.Max(1, SessionsStarted); }
		}

		/// <summary>
		/// The record for the given speedup (counted from 1); 0 when there is none.
		/// </summary>
		public int GetHighestFloorOnSpeedupRecord(int pSpeedupIndex)
		{
			// An index of 0, a negative index or one past the stored records reads as 0 instead of
			// throwing. With two records stored, index 3 returns 0.
			if (pSpeedupIndex < 1 || pSpeedupIndex > _highestFloorsOnSpeedup.Count)
			{
				return 0;
			}
			return _highestFloorsOnSpeedup[pSpeedupIndex - 1];
		}

		/// <summary>
		/// Sets the record for the given speedup (counted from 1); lower speedups without one read as 0.
		/// </summary>
		public void SetHighestFloorOnSpeedupRecord(int pSpeedupIndex, int pFloor)
		{
			// Unlike the getter, a bad index here throws, because no list entry matches an index
			// below 1.
			if (pSpeedupIndex < 1)
			{
				throw new System.ArgumentOutOfRangeException("pSpeedupIndex");
			}
			// Pads the list with zeros up to the requested index. Setting index 3 on an empty list
			// adds three zeros and then overwrites the third, so indexes 1 and 2 read as 0.
			while (_highestFloorsOnSpeedup.Count < pSpeedupIndex)
			{
				_highestFloorsOnSpeedup.Add(0);
			}
			_highestFloorsOnSpeedup[pSpeedupIndex - 1] = pFloor;
		}

		public JValue Serialize()
		{
			// The key names are the stored format, and some differ from the field names
			// (LongestJumpStreakSingle is stored as streakSingle). Deserialize must use the same
			// names, or saved values are lost.
			JValue data = JValue.EmptyObject;
			data.Add("sessionsStarted", SessionsStarted);
			data.Add("sessionsQuit", SessionsQuit);
			data.Add("timesJumped", TimesJumped);
			data.Add("floorsClimbed", FloorsClimbed);
			data.Add("highestFall", HighestFall);
			data.Add("highestFloorWithoutCoins", HighestFloorWithoutCoins);
			data.Add("streakSingle", LongestJumpStreakSingle);
			data.Add("streakDouble", LongestJumpStreakDouble);
			data.Add("streakTriple", LongestJumpStreakTriple);
			data.Add("streakQuadruple", LongestJumpStreakQuadruple);
			data.Add("mostCoinsMagnet", MostCoinsUsingMagnet);
			data.Add("mostCoinsWallwalk", MostCoinsUsingWallwalk);
			data.Add("mostCoinsUmbrella", MostCoinsUsingUmbrella);
			data.Add("powerups", PowerupsPickedUp);
			data.Add("powerupsSingleGame", PowerupsPickedUpSingleGame);
			data.Add("rewardTokens", RewardTokensPickedUp);
			data.Add("rewardTokensSingleGame", RewardTokensPickedUpSingleGame);
			data.Add("boosterKickback", BoosterUsesKickback);
			data.Add("boosterRocket", BoosterUsesRocket);
			data.Add("boosterDoubleCoins", BoosterUsesDoubleCoins);
			data.Add("boosterCoinucopia", BoosterUsesCoinucopia);
			data.Add("boosterPowerShower", BoosterUsesPowerShower);
			data.Add("boosterQuickFix", BoosterUsesQuickFix);
			// Written as an array in list order; Deserialize restores that order, so speedup 1
			// stays at entry 0.
			data.Add("speedupRecords", JValue.FromEnumerable(_highestFloorsOnSpeedup));
			return data;
		}

		public void Deserialize(JValue pJson)
		{
			// A missing key reads as 0.
			SessionsStarted = (int)pJson["sessionsStarted"];
			SessionsQuit = (int)pJson["sessionsQuit"];
			TimesJumped = (int)pJson["timesJumped"];
			FloorsClimbed = (int)pJson["floorsClimbed"];
			HighestFall = (int)pJson["highestFall"];
			HighestFloorWithoutCoins = (int)pJson["highestFloorWithoutCoins"];
			LongestJumpStreakSingle = (int)pJson["streakSingle"];
			LongestJumpStreakDouble = (int)pJson["streakDouble"];
			LongestJumpStreakTriple = (int)pJson["streakTriple"];
			LongestJumpStreakQuadruple = (int)pJson["streakQuadruple"];
			MostCoinsUsingMagnet = (int)pJson["mostCoinsMagnet"];
			MostCoinsUsingWallwalk = (int)pJson["mostCoinsWallwalk"];
			MostCoinsUsingUmbrella = (int)pJson["mostCoinsUmbrella"];
			PowerupsPickedUp = (int)pJson["powerups"];
			PowerupsPickedUpSingleGame = (int)pJson["powerupsSingleGame"];
			RewardTokensPickedUp = (int)pJson["rewardTokens"];
			RewardTokensPickedUpSingleGame = (int)pJson["rewardTokensSingleGame"];
			BoosterUsesKickback = (int)pJson["boosterKickback"];
			BoosterUsesRocket = (int)pJson["boosterRocket"];
			BoosterUsesDoubleCoins = (int)pJson["boosterDoubleCoins"];
			BoosterUsesCoinucopia = (int)pJson["boosterCoinucopia"];
			BoosterUsesPowerShower = (int)pJson["boosterPowerShower"];
			BoosterUsesQuickFix = (int)pJson["boosterQuickFix"];
			// Clearing first stops records from an earlier load from mixing with the new ones when
			// the same object is deserialized again.
			_highestFloorsOnSpeedup.Clear();
			foreach (JValue record in pJson["speedupRecords"])
			{
				_highestFloorsOnSpeedup.Add((int)record);
			}
		}
	}
}
