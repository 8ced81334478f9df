/*
 * Checks the player profile through its public calls. Each test changes the profile, and most then
 * call Restart so the assertions read the values back after a restart. Other tests cover coin
 * rules, item-string parsing, unpaid purchases, metric buckets and the install-date measure under
 * a changed culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	public class ProfileTests : World
	{
		[Fact]
		public void TheProfileAndItsInventoriesSurviveARestart()
		{
			// Each inventory and progress area gets one change, so a field that does not survive
			// saving and loading fails one assertion below. SaveProfiles runs before Restart so
			// the changes are written first.
			Profile.Name = "Ann";
			Profile.GiveCoins(150);
			Profile.TakeCoins(50);
			Profile.BoosterInventory.GiveBoosters("Kickback", 2);
			Profile.BoosterInventory.GiveForcedUseBoosters("DoubleCoins", 1);
			Profile.ClothingInventory.GiveShirtColor(2);
			Profile.ClothingInventory.GiveHat("Crown");
			Profile.CollectibleInventory.GiveCollectible("trophy_1");
			Profile.UpgradeInventory.SetLevel(Upgrades.Magnet, 2);
			Profile.StuntsProgress.BeginStunt("collect_coins_20");
			Profile.StuntsProgress.SetStuntProgress("collect_coins_20", 7);
			Profile.StuntsProgress.CompleteStunt("reach_floor_10", true);
			Profile.Stats.TimesJumped = 42;
			PlayerProfileRegistry.Instance.SaveProfiles();

			Restart();
			Assert.Equal("Ann", Profile.Name);
			// 150 given minus 50 taken leaves a balance of 100, while the all-time totals keep 150
			// collected and 50 spent.
			Assert.Equal(100, Profile.CoinBalance);
			Assert.Equal(150, Profile.AlltimeCoinsCollected);
			Assert.Equal(50, Profile.AlltimeCoinsSpent);
			Assert.Equal(2, Profile.BoosterInventory.GetCount("Kickback"));
			Assert.Equal(1, Profile.BoosterInventory.GetForcedUseCount("DoubleCoins"));
			Assert.True(Profile.ClothingInventory.HasShirtColor(2));
			// Only colour 2 was given, so colour 1 must stay unowned. A load that marked every
			// colour as owned would fail here.
			Assert.False(Profile.ClothingInventory.HasShirtColor(1));
			Assert.True(Profile.ClothingInventory.HasHat("Crown"));
			Assert.True(Profile.CollectibleInventory.HasCollectible("trophy_1"));
			Assert.Equal(2, Profile.UpgradeInventory.GetLevel(Upgrades.Magnet));
			Assert.Equal(2, Profile.UpgradeInventory.GetLevel<MagnetUpgradeData>());
			// The stunt that was begun with progress 7 stays active, and only the one completed
			// stunt counts.
			Assert.True(Profile.StuntsProgress.HasActiveStunt("collect_coins_20"));
			Assert.Equal(7, Profile.StuntsProgress.GetStuntProgress("collect_coins_20"));
			Assert.Equal(1, Profile.StuntsProgress.CompletedStuntsCount);
			Assert.Equal(42, Profile.Stats.TimesJumped);
		}

		/// <summary>
		/// With 0 days back it is the same day, so nothing counts. With 1 day back the streak grows
		/// from 1 to 2. With 3 days back the streak starts again at 1. Total days rises to 2 on
		/// each first session of a day.
		/// </summary>
		[Theory]
		[InlineData(0, false, 1)]
		[InlineData(1, true, 2)]
		[InlineData(3, true, 1)]
		public void ASessionCountsCalendarDays(int pDaysSinceLastSession, bool pFirstOfTheDay, int pConsecutiveDays)
		{
			JValue saved = Profile.Serialize();
			// The serialized profile is edited and stored back under the "profile" key, and Save
			// runs before Restart so the load sees the edit. lastPlayed is written as whole Unix
			// seconds cast to int.
			saved["lastPlayed"] = (int)DateTime.Now.AddDays(-pDaysSinceLastSession).ToUnixTime();
			saved["consecutiveDaysPlayed"] = 1;
			saved["totalDaysPlayed"] = 1;
			uFuga.Storage.persistent.Set("profile", saved.Encode());
			uFuga.Storage.persistent.Save();

			Restart();
			Assert.Equal(pFirstOfTheDay, Profile.IsFirstSessionOfTheDay);
			Assert.Equal(pFirstOfTheDay, Profile.DailyRewardIsAvailable);
			Assert.Equal(pConsecutiveDays, Profile.ConsecutiveDaysPlayed);
			Assert.Equal(pFirstOfTheDay ? 2 : 1, Profile.TotalDaysPlayed);
		}

		[Fact]
		public void CoinRules()
		{
			Profile.GiveCoins(10);
			// Bonus coins add to the balance but not to the all-time collected count: 10 + 5 gives
			// a balance of 15, with 10 collected.
			Profile.GiveBonusCoins(5);
			Assert.Equal(15, Profile.CoinBalance);
			Assert.Equal(10, Profile.AlltimeCoinsCollected);
			// Taking 16 of 15 and taking a negative amount throw different exceptions, and neither
			// changes the balance.
			Assert.Throws<InvalidOperationException>(() => Profile.TakeCoins(16));
			Assert.Throws<ArgumentOutOfRangeException>(() => Profile.TakeCoins(-1));
			Assert.Equal(15, Profile.CoinBalance);
		}

		[Fact]
		public void GiveItemsParsesTypeAndValueAndSkipsTheRest()
		{
			// Entries take the form "type:value". "nonsense" has no colon and "coins:5" grants
			// nothing, so the balance stays 0.
			Profile.GiveItems(new[] { "booster:Kickback", "hat:Crown", "pants:2", "shirt:1", "nonsense", "coins:5" });
			Assert.Equal(1, Profile.BoosterInventory.GetCount("Kickback"));
			Assert.True(Profile.ClothingInventory.HasHat("Crown"));
			Assert.True(Profile.ClothingInventory.HasPantsColor(2));
			Assert.True(Profile.ClothingInventory.HasShirtColor(1));
			Assert.Equal(0, Profile.CoinBalance);
		}

		[Fact]
		public void APurchaseAnsweredNotPaidGrantsNothing()
		{
			List<bool> answers = new List<bool>();
			IAPDatabase store = ScriptableDatabase<IAPDatabase>.Instance;
			// Every purchase callback appends its answer. Host.Run lets the answers arrive,
			// NotEmpty shows that at least one did, and none may be true.
			foreach (IAPDatabase.CoinPack pack in store.GetSortedCoinPacks())
				IAPManager.Instance.PurchaseCoinPack(pack, answers.Add);
			IAPManager.Instance.PurchaseSpecialUnlock(store.HatAnd100k, answers.Add);
			IAPManager.Instance.PurchaseSpecialUnlock(store.PermanentDoubleCoins, answers.Add);
			Host.Run(0.1f);

			Assert.NotEmpty(answers);
			Assert.DoesNotContain(true, answers);
			Assert.Equal(0, Profile.CoinBalance);
			Assert.False(Profile.ClothingInventory.HasHat(store.HatAnd100k.HatId));
			Assert.False(Profile.OwnsPermanentDoubleCoinUnlock);
		}

		[Fact]
		public void ABalanceAboveHalfAMillionCoinsIsReportedInTheMillionBucket()
		{
			// 600000 coins falls in the 1000000 bucket, and a 60000 purchase total falls in the
			// 100000 bucket.
			Assert.Equal(1000000, IcyTowerMetrics.TotalCoinsSegment(600000));
			Assert.Equal(100000, IcyTowerMetrics.PurchaseSegment(60000));
		}

		[Fact]
		public void TheInstallDateStillReadsAfterTheRegionalFormatChanges()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				Assert.True(AbsoluteRetention.TryMeasure());
				CultureInfo.CurrentCulture = new CultureInfo("th-TH");
				Assert.False(AbsoluteRetention.TryMeasure());
			}
			finally
			{
				// CurrentCulture is per-thread state. Restoring it in finally keeps later tests on
				// this thread from running under th-TH even when an assertion throws.
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
