/*
 * Wraps MetricsManager so that game events carry a chosen set of player-profile values, selected
 * with StandardParams bit flags and built by GetCommonParameters. Numeric values pass through
 * segment functions that bucket them into coarse steps before they become strings. The LogEvent
 * and BeginTimedEvent overloads check what the current manager supports, merge the common
 * parameters with any extra ones, and forward the event. The purchase helpers build fixed event
 * names and parameters on top of LogEvent and stamp first and last purchase dates on the active
 * profile.
 */
using EVDAFEN;
using System;
using System.Collections.Generic;
using UnityEngine;



namespace EVDAFEN
{
    public static class IcyTowerMetrics
    {
        /// <summary>
        /// Each flag is its own bit, so values combine with |. All sets every bit of an int, and
        /// Default is the set used when a caller passes none.
        /// </summary>
        [Flags]
        public enum StandardParams
        {
            None = 0x00,
            IsPaying = 0x01,
            PaidTiers = 0x02,
            BestFloor = 0x04,
            TotalGamesPlayed = 0x08,
            Rank = 0x10,
            Language = 0x20,
            HasNativeLanguage = 0x40,
            IsUsingTouchControl = 0x80,
            ConnectedToFacebook = 0x100,
            IsTablet = 0x200,
            CurrentCoins = 0x400,
            LifetimeCoins = 0x800,
            StartFloor = 0x1000,
            Connectivity = 0x2000,
            FeaturedAppAlertsSeen = 0x4000,
            CalendarDaysSinceStart = 0x8000,
            ConsecutiveDaysPlayed = 0x10000,
            TotalDaysPlayed = 0x20000,
            HasAds = 0x40000,
            Location = 0x80000,
            TotalStuntsCompleted = 0x100000,

            All = int.MaxValue,

            Default = PaidTiers | TotalGamesPlayed | Rank | ConnectedToFacebook
                    | CurrentCoins | LifetimeCoins,
        }

        private static bool ShouldIgnoreEvents
        {
            get
            {
                // Always false, so none of the early returns below ever fire.
                return false;
            }
        }

        public static void LogEvent(string pEvent, StandardParams pParams = StandardParams.Default)
        {
            if (ShouldIgnoreEvents)
                return;

            // Parameters are dropped, not reported, when the manager cannot take them or no flags
            // are set; the bare event is still logged.
            if (MetricsManager.Instance.SupportsEventParameters && pParams != StandardParams.None)
                MetricsManager.Instance.LogEvent(pEvent, GetCommonParameters(pParams));
            else
                MetricsManager.Instance.LogEvent(pEvent);
        }

        public static void LogEvent(string pEvent, Dictionary<string, string> pExtraParameters, StandardParams pParams = StandardParams.Default)
        {
            if (ShouldIgnoreEvents)
                return;

            // Unlike the overload above, an unsupported manager means the event is not logged at
            // all; only an error is written.
            if (!MetricsManager.Instance.SupportsEventParameters)
                global::Debug.LogError("Parameters are not supported with the current metrics manager");
            else if (pParams != StandardParams.None)
            {
                // The common parameters are built fresh and the extras are merged into them; with
                // None, only the extras are sent.
                var commonParams = GetCommonParameters(pParams);
                commonParams.InplaceMerge(pExtraParameters);
                MetricsManager.Instance.LogEvent(pEvent, commonParams);
            }
            else
                MetricsManager.Instance.LogEvent(pEvent, pExtraParameters);
        }

        public static void BeginTimedEvent(string pEvent, StandardParams pParams = StandardParams.Default)
        {
            if (ShouldIgnoreEvents)
                return;

            if (!MetricsManager.Instance.SupportsTimedEvents)
                global::Debug.LogError("Timed events are not supported with the current metrics manager");
            else
            {
                // Without parameter support, the timed event still begins, just without values.
                if (!MetricsManager.Instance.SupportsEventParameters)
                    MetricsManager.Instance.BeginTimedEvent(pEvent);
                else if (pParams != StandardParams.None)
                    MetricsManager.Instance.BeginTimedEvent(pEvent, GetCommonParameters(pParams));
                else
                    MetricsManager.Instance.BeginTimedEvent(pEvent);
            }
        }

        public static void BeginTimedEvent(string pEvent, Dictionary<string, string> pExtraParameters, StandardParams pParams = StandardParams.Default)
        {
            if (ShouldIgnoreEvents)
                return;

            // This overload needs both capabilities; if either is missing, an error is logged and
            // no timed event begins.
            if (!MetricsManager.Instance.SupportsTimedEvents)
                global::Debug.LogError("Timed events are not supported with the current metrics manager");
            else if (!MetricsManager.Instance.SupportsEventParameters)
                global::Debug.LogError("Parameters are not supported with the current metrics manager");
            else if (pParams != StandardParams.None)
            {
                var commonParams = GetCommonParameters(pParams);
                commonParams.InplaceMerge(pExtraParameters);
                MetricsManager.Instance.BeginTimedEvent(pEvent, commonParams);
            }
            else
                MetricsManager.Instance.BeginTimedEvent(pEvent, pExtraParameters);
        }

        public static void EndTimedEvent(string pEvent)
        {
            if (ShouldIgnoreEvents)
                return;

            // Passed straight through with no capability check.
            MetricsManager.Instance.EndTimedEvent(pEvent);
        }

        public static void LogPowerupPurchase(Upgrades pUpgrade, int pTier, int pCoinCost)
        {
            // Joins the enum name and the tier with an underscore; for example, CoinValue with
            // tier 2 gives CoinValue_2.
            string powerupName = string.Format("{0}_{1}", pUpgrade, pTier);

            switch (pUpgrade)
            {
                // These three upgrades are reported as towerups, and every other value falls to
                // the powerup branch; both branches bucket the cost with PurchaseSegment.
                case Upgrades.CoinValue:
                case Upgrades.SlowerCollapse:
                case Upgrades.IncreasedStartFloor:
                    LogEvent("BoughtTowerups", new Dictionary<string, string>
                            {
                                { "product", powerupName },
                                { "cost", PurchaseSegment(pCoinCost).ToString() },
                            });
                    TryLogFirstPurchase("Towerup", powerupName, pCoinCost);
                    break;
                default:
                    LogEvent("BoughtPowerups", new Dictionary<string, string>
                            {
                                { "product", powerupName },
                                { "cost", PurchaseSegment(pCoinCost).ToString() },
                            });
                    TryLogFirstPurchase("Powerup", powerupName, pCoinCost);
                    break;
            }
        }


        /// <summary>
        /// Booster purchases always log as BoughtBoosters and use the product id directly as the
        /// product name.
        /// </summary>
        public static void LogBoosterPurchase(string pProductId, int pCoinCost)
        {
            LogEvent("BoughtBoosters", new Dictionary<string, string>
                    {
                        { "product", pProductId },
                        { "cost", PurchaseSegment(pCoinCost).ToString() },
                    });
            TryLogFirstPurchase("Booster", pProductId, pCoinCost);
        }

        public static void TryLogFirstPurchase(string type, string pProductId, int pCoinCost)
        {
            PlayerProfile activeprofile = PlayerProfileRegistry.Instance.ActiveProfile;

            // LastPurchasedItemDate is stamped on every call. FirstPurchasedItemDate still holding
            // the Unix epoch marks a profile that has never bought with coins, and stamping it
            // inside the branch makes the first-purchase event fire once per profile.
            activeprofile.LastPurchasedItemDate = DateTime.Now;
            //log if this is the users first purchase (of in-game coin item!)
            if (activeprofile.FirstPurchasedItemDate == global::DateTimeExtensions.UnixEpoch)
            {
                global::Debug.Log("This is the first time we purchased an item for coins");
                activeprofile.FirstPurchasedItemDate = DateTime.Now;
                // This event uses its own flag set instead of Default.
                LogEvent(
                    "Bought_First_NoniAP",
                    new Dictionary<string, string>()
                    {
                        { "type", type },
                        { "product", pProductId },
                        { "cost", PurchaseSegment(pCoinCost).ToString() },
                    },
                    StandardParams.BestFloor | StandardParams.TotalGamesPlayed | 
                    StandardParams.ConnectedToFacebook | StandardParams.TotalStuntsCompleted);
            }

        }

        /// <summary>
        /// Each real-money purchase produces two events: a per-product one named iAP_ plus the id,
        /// and a shared iAP one that carries the product as a parameter. On the profile's first
        /// such purchase, iAPFirst follows. Unlike coin purchases, the coin value is sent
        /// unbucketed.
        /// </summary>
        public static void LogRealmoneyPurchase(string pProductId, int pCoinValue, int pPriceTier)
        {
            LogEvent(
                "iAP_" + pProductId,
                new Dictionary<string, string>()
                {
                    { "coin_value", pCoinValue.ToString() },
                    { "tier", pPriceTier.ToString() },
                },
                StandardParams.BestFloor | StandardParams.TotalGamesPlayed | StandardParams.TotalStuntsCompleted);

            LogEvent(
                "iAP",
                new Dictionary<string, string>()
                {
                    { "product", pProductId },
                    { "coin_value", pCoinValue.ToString() },
                    { "tier", pPriceTier.ToString() },
                },
                StandardParams.PaidTiers);

            //log if this is the users first real money purchase
            PlayerProfile activeprofile = PlayerProfileRegistry.Instance.ActiveProfile;
            activeprofile.LastPurchasedRealmoneyItemDate = DateTime.Now;
            // Uses the same epoch marker as TryLogFirstPurchase, kept in separate real-money date
            // fields.
            if (activeprofile.FirstPurchasedRealmoneyItemDate == global::DateTimeExtensions.UnixEpoch)
            {
                global::Debug.Log("This is the first time we purchased an item for real money");
                activeprofile.FirstPurchasedRealmoneyItemDate = DateTime.Now;
                LogEvent(
                    "iAPFirst",
                    new Dictionary<string, string>()
                    {
                        { "product", pProductId },
                        { "tier", pPriceTier.ToString() },
                    },
                    StandardParams.BestFloor | StandardParams.TotalGamesPlayed | StandardParams.TotalStuntsCompleted);
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call and adds one fixed key for each defined flag that
        /// is set; the extra bits in All add nothing. Values are read at call time from the active
        /// profile and other singletons, and numbers are bucketed by the segment functions.
        /// </summary>
        private static Dictionary<string, string> GetCommonParameters(StandardParams pParams)
        {
            PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
            Dictionary<string, string> result = new Dictionary<string, string>();

            if ((pParams & StandardParams.IsPaying) != 0)
                result.Add("is_paying", profile.IsPayingUser ? "Paying" : "Non_Paying");
            if ((pParams & StandardParams.PaidTiers) != 0)
                result.Add("paid_tiers_sum", TotalTierSegment(profile.PaidTiersSum).ToString());
            if ((pParams & StandardParams.BestFloor) != 0)
                result.Add("best_floor", SessionFloorsSegment(profile.AlltimeHighestFloor).ToString());
            if ((pParams & StandardParams.TotalGamesPlayed) != 0)
                result.Add("total_games_played", SpecialSegment(profile.AlltimeTimesPlayed).ToString());
            if ((pParams & StandardParams.Rank) != 0)
                result.Add("rank", RankSegment(profile.PlayerLevel).ToString());
            if ((pParams & StandardParams.IsUsingTouchControl) != 0)
                result.Add("is_using_touchcontrols", profile.UseTouchControl ? "yes" : "no");
            if ((pParams & StandardParams.Language) != 0)
                result.Add("language", LanguageManager.Instance.PrimaryLanguageId);
            if ((pParams & StandardParams.HasNativeLanguage) != 0)
                result.Add("has_native_language", LanguageManager.Instance.HasFileForPrimaryLanguage ? "yes" : "no");
            if ((pParams & StandardParams.ConnectedToFacebook) != 0)
                result.Add("connected_to_facebook", PlayerProfileRegistry.Instance.ActiveProfile.IsConnectedToFacebook ? "yes" : "no");
            if ((pParams & StandardParams.IsTablet) != 0)
                result.Add("is_tablet", DeviceUtility.IsDeviceTablet ? "yes" : "no");
            if ((pParams & StandardParams.CurrentCoins) != 0)
                result.Add("current_coins", TotalCoinsSegment(profile.CoinBalance).ToString());
            if ((pParams & StandardParams.LifetimeCoins) != 0)
                result.Add("total_coins", TotalCoinsSegment(profile.AlltimeCoinsCollected).ToString());
            // Segment(0, 10, ...) keeps values of 0 or less and truncates the rest to tens; for
            // example, 37 gives 30.
            if ((pParams & StandardParams.StartFloor) != 0)
                result.Add("start_floor", Segment(0, 10, PlayerProfileRegistry.Instance.ActiveProfile.StartFloor).ToString());
            if ((pParams & StandardParams.FeaturedAppAlertsSeen) != 0)
                result.Add("total_faa_count", SpecialSegment(profile.FeaturedAppAlertsSeen).ToString());
            if ((pParams & StandardParams.CalendarDaysSinceStart) != 0)
                result.Add("day", SpecialSegment(profile.CalendarDaysSinceFirstTimePlayed).ToString());
            if ((pParams & StandardParams.ConsecutiveDaysPlayed) != 0)
                result.Add("consecutive_days", SpecialSegment(profile.ConsecutiveDaysPlayed).ToString());
            if ((pParams & StandardParams.TotalDaysPlayed) != 0)
                result.Add("total_days", SpecialSegment(profile.TotalDaysPlayed).ToString());
            if ((pParams & StandardParams.HasAds) != 0)
                result.Add("has_ads", AdManager.Instance.IsAvailable ? "yes" : "no");
            if ((pParams & StandardParams.Location) != 0)
            {
                string room = uFuga.Storage.temporary.GetString("CurrentState");
                if (room == string.Empty)
                    room = "unknown";
                result.Add("location", room);
            }
            if ((pParams & StandardParams.TotalStuntsCompleted) != 0)
                result.Add("total_stunts_completed", TotalStuntsSegment(profile.StuntsProgress.CompletedStuntsCount).ToString());
            if ((pParams & StandardParams.Connectivity) != 0)
            {
                // Anything other than LAN or carrier reachability, including no connection at all,
                // is reported as No.
                string reachability = "No";
                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    reachability = "wifi/local";
                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                    reachability = "carrier";
                result.Add("connectivity", reachability);
            }

            return result;
        }

        /// <summary>
        /// Integer division truncates before RoundToInt sees the value, so each bucket is the step
        /// at or below the input: 149 gives 149/25 = 5, so 125; 151 gives 3 × 50 = 150; 1001 gives
        /// 4 × 250 = 1000.
        /// </summary>
        public static int SessionFloorsSegment(int num)
        {
            if (num <= 150)
                return Mathf.RoundToInt(num/25)*25;
            else if (num <= 300)
                return Mathf.RoundToInt(num / 50)*50;
            else if (num <= 1000)
                return Mathf.RoundToInt(num / 100)*100;
            else
                return Mathf.RoundToInt(num / 250)*250;
        }

        /// <summary>
        /// Uses the same truncating buckets, with steps of 25 up to 100, then 50, 100, 500, 1000,
        /// 2500 and 5000; for example, 2999 gives 2999/500 = 5, so 2500.
        /// </summary>
        public static int SessionCoinsSegment(int num)
        {
            if (num <= 100)
                return Mathf.RoundToInt(num / 25) * 25;
            else if (num <= 300)
                return Mathf.RoundToInt(num / 50) * 50;
            else if (num <= 500)
                return Mathf.RoundToInt(num / 100) * 100;
            else if (num <= 3000)
                return Mathf.RoundToInt(num / 500) * 500;
            else if (num <= 5000)
                return Mathf.RoundToInt(num / 1000) * 1000;
            else if (num <= 10000)
                return Mathf.RoundToInt(num / 2500) * 2500;
            else
                return Mathf.RoundToInt(num / 5000) * 5000;
        }

        /// <summary>
        /// Buckets truncate up to 500000. Above that, the division is by a float, so RoundToInt
        /// truly rounds: 600000 gives 0.6, so 1000000, and 1400000 gives 1000000 while 1600000
        /// gives 2000000.
        /// </summary>
        public static int TotalCoinsSegment(int num)
        {
            if (num <= 5000)
                return Mathf.RoundToInt(num / 1000) * 1000;
            else if (num <= 20000)
                return Mathf.RoundToInt(num / 5000) * 5000;
            else if (num <= 50000)
                return Mathf.RoundToInt(num / 10000) * 10000;
            else if (num <= 250000)
                return Mathf.RoundToInt(num / 50000) * 50000;
            else if (num <= 500000)
                return Mathf.RoundToInt(num / 100000) * 100000;
            else
                return Mathf.RoundToInt(num / 1000000f) * 1000000;
        }

        /// <summary>
        /// Values up to 10 are exact; larger ones are truncated to the step below: 47 gives 40, 51
        /// gives 50, 249 gives 200, and 1499 gives 1000.
        /// </summary>
        public static int SpecialSegment(int num)
        {
            if (num <= 10)
                return num;
            else if (num <= 50)
                return Mathf.RoundToInt(num / 10) * 10;
            else if (num <= 250)
                return Mathf.RoundToInt(num / 50) * 50;
            else if (num <= 1000)
                return Mathf.RoundToInt(num / 100) * 100;
            else
                return Mathf.RoundToInt(num / 500) * 500;
        }

        /// <summary>
        /// Values up to 5 are exact, then truncated to steps of 5, 10, 25, 50 and 100. A value just
        /// past a range can land below that range's top; for example, 26 gives 26/10 = 2, so 20.
        /// </summary>
        public static int TotalStuntsSegment(int num)
        {
            if (num <= 5)
                return num;
            else if (num <= 25)
                return Mathf.RoundToInt(num / 5) * 5;
            else if (num <= 50)
                return Mathf.RoundToInt(num / 10) * 10;
            else if (num <= 100)
                return Mathf.RoundToInt(num / 25) * 25;
            else if (num <= 200)
                return Mathf.RoundToInt(num / 50) * 50;
            else
                return Mathf.RoundToInt(num / 100) * 100;
        }

        /// <summary>
        /// Values up to 10 are exact, then truncated to fives up to 25 and to tens after that; for
        /// example, 23 gives 20 and 26 also gives 20.
        /// </summary>
        public static int RankSegment(int rank)
        {
            if (rank <= 10)
                return rank;
            else if (rank <= 25)
                return Mathf.RoundToInt(rank / 5) * 5;
            else
                return Mathf.RoundToInt(rank / 10) * 10;
        }

        /// <summary>
        /// Values up to 10 are exact and are truncated to fives up to 50. Every value from 51 to
        /// 100 reports 100, and anything higher reports 999.
        /// </summary>
        public static int TotalTierSegment(int num)
        {
            if (num <= 10)
                return num;
            else if (num <= 50)
                return Mathf.RoundToInt(num / 5) * 5;
            else if (num <= 100)
                return 100;
            else
                return 999;
        }

        /// <summary>
        /// Truncates to 500s up to 2500, to 1000s up to 10000, and to 10000s up to 50000 (49999
        /// gives 40000). Above that, float division rounds to the nearest 100000, so 60000 gives
        /// 100000.
        /// </summary>
        public static int PurchaseSegment(int num)
        {
            if (num <= 2500)
                return Mathf.RoundToInt(num / 500) * 500;
            else if (num <= 10000)
                return Mathf.RoundToInt(num / 1000) * 1000;
            else if (num <= 50000)
                return Mathf.RoundToInt(num / 10000) * 10000;
            else
                return Mathf.RoundToInt(num / 100000f) * 100000;
        }

        /// <summary>
        /// Values at or below startingFrom pass through unchanged. Others are truncated to a
        /// multiple of segmentsize, and a segmentsize of 0 throws DivideByZeroException for them.
        /// </summary>
        public static int Segment(int startingFrom, int segmentsize, int num)
        {
            if (num <= startingFrom)
                return num;
            else
                return Mathf.RoundToInt(num / segmentsize) * segmentsize;
        }
    }
}
