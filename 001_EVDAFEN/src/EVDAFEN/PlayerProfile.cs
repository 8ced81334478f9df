/*
 * Holds one player's persistent state: coin balance and lifetime totals, personal records,
 * equipped look, purchase and tutorial dates, flags, and the booster, upgrade, clothing and
 * collectible inventories. Coin changes go through GiveCoins, GiveBonusCoins and TakeCoins, and
 * each raises CoinBalanceChanged after a change. Serialize writes everything, nested inventories
 * included, into one JSON object whose keys Deserialize reads back. Deserialize then calls
 * RefreshSession, which recomputes the day-based counters from the stored last-played time. The
 * constructor calls Reset, so the branding and hat database singletons must be usable before any
 * profile is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class PlayerProfile
	{
		public string Name;
		public string DesiredLanguage;
		/// <summary>
		/// Counts rounds since the last personal best. RoundCompleted zeroes it when a record is
		/// beaten and otherwise adds one.
		/// </summary>
		public int TimesPlayedWithoutAchievingPersonalBest;
		/// <summary>
		/// Holds the time of the last RefreshSession or Reset. RefreshSession measures calendar-day
		/// gaps from it and then overwrites it with the current time.
		/// </summary>
		private DateTime _lastPlayed;
		/// <summary>
		/// These start at the Unix epoch. Like the other DateTime fields apart from first and last
		/// played, they are saved as float Unix times.
		/// </summary>
		public DateTime LastPlayedGameStarted = DateTimeExtensions.UnixEpoch;
		public DateTime SecondLastPlayedGameStarted = DateTimeExtensions.UnixEpoch;
		public bool DailyRewardIsAvailable;
		public PlayerStats Stats = new PlayerStats();
		public int StuntPoints;
		public int PlayerLevel;
		public DateTime TouchTutorialSeen = DateTimeExtensions.UnixEpoch;
		public DateTime TiltTutorialSeen = DateTimeExtensions.UnixEpoch;
		public DateTime LastTimeSeenCreditsScreen;
		public int FixedTokenRewardsCollectedCount = 0;
		public bool OwnsPermanentDoubleCoinUnlock;
		public bool OwnsPermanentHigherStartFloorUnlock;
		public bool OwnsStarterPack;
		public bool HasLikedFacebook;
		public bool HasFollowedTwitter;
		public int EquippedSkinColorIndex;
		public int EquippedShirtColorIndex;
		public int EquippedPantsColorIndex;
		public string EquippedHat;
		public DateTime FirstPurchasedItemDate;
		public DateTime FirstPurchasedRealmoneyItemDate;
		public DateTime LastPurchasedItemDate;
		public DateTime LastPurchasedRealmoneyItemDate;
		public int FeaturedAppAlertsSeen;
		public int OffersRedeemed;
		
		/// <summary>
		/// Lifetime records: RoundCompleted raises the highest-value ones, SyncWithFacebook may
		/// raise the highest floor, and GiveCoins and TakeCoins add to the collected and spent
		/// totals.
		/// </summary>
		private int _alltimeTimesPlayed;
		private int _alltimeHighestFloor;
		private int _alltimeHighestScore;
		private int _alltimeHighestCoins;
		private int _alltimeHighestCombos;
		private int _alltimeCoinsCollected;
		private int _alltimeCoinsSpent;
		private BoosterInventory _boosterInventory = new BoosterInventory();
		private UpgradeInventory _upgradeInventory = new UpgradeInventory();
		private ClothingInventory _clothingInventory = new ClothingInventory();
		private CollectibleInventory _collectibleInventory = new CollectibleInventory();
		private int _coinBalance;
		private GameplaySettings _gameplaySettings = new GameplaySettings();
		
		/// <summary>
		/// _isPayingUser is a latch that IsPayingUser fills lazily. _paidTiersSum accumulates the
		/// tiers passed to OnPurchase.
		/// </summary>
		private bool _isPayingUser;
		private int _paidTiersSum;
		private StuntsProgress _stuntsProgress = new StuntsProgress();

		public int LocalNotificationRewardsCashed;
		public bool IsFacebookPublishEnabled;
		public bool HasReceivedFacebookConnectReward;
		public bool UseTouchControl;
		public bool ShowedInputTipLastTime;
		public int ShowedInputTipTimes;
		public bool SwitchedControls;

		public PlayerProfile ()
		{
			Reset ();
		}

		/// <summary>
		/// Raised after every coin balance change, and also at the end of Reset and Deserialize, so
		/// listeners can refresh from a fresh or loaded balance.
		/// </summary>
		public event Action CoinBalanceChanged;

		public DateTime FirstTimePlayed {
			get;
			private set;
		}

		public TimeSpan TimeSinceLastSession {
			get;
			private set;
		}

		public Int32 CalendarDaysSinceFirstTimePlayed {
			get;
			private set;
		}

		public Int32 CalendarDaysSinceLastSession {
			get;
			private set;
		}

		/// <summary>
		/// The streak and total day counts are loaded from saves and then advanced by
		/// RefreshSession. Reset sets the streak to 1.
		/// </summary>
		public Int32 ConsecutiveDaysPlayed {
			get;
			private set;
		}
		
		public Int32 TotalDaysPlayed {
			get;
			private set;
		}
		
		public Boolean IsFirstSessionOfTheDay {
			get;
			private set;
		}
		
		public bool IsConnectedToFacebook {
			get {
				return FacebookManager.Instance.HasAllPermissions;
			}
		}

		public StuntsProgress StuntsProgress {
			get { 
				return _stuntsProgress;
			}
		}
		
		public int AlltimeHighestCoins {
			get {
				return _alltimeHighestCoins;
			}
		}
		
		public int AlltimeHighestCombos {
			get {
				return _alltimeHighestCombos;
			}
		}
		
		public int AlltimeHighestFloor {
			get {
				return _alltimeHighestFloor;
			}
		}
		
		public int AlltimeHighestScore {
			get {
				return _alltimeHighestScore;
			}
		}
		
		public int AlltimeTimesPlayed {
			get
			{
				return _alltimeTimesPlayed;
			}
			set
			{
				_alltimeTimesPlayed = value;
			}
		}
		
		/// <summary>
		/// Adds 100 to the upgrade-granted start floor when the permanent unlock is owned. For
		/// example, an upgrade start floor of 25 with the unlock gives 125.
		/// </summary>
		public int StartFloor {
			get {
				return ScriptableDatabase<TowerUpgradeDatabase>.Instance.GetUpgradeData<IncreasedStartFloorUpgradeData>().StartFloor+(OwnsPermanentHigherStartFloorUnlock ? 100 : 0);
			}
		}
		
		public bool IsFirstTimePlaying {
			get {
				return Stats.SessionsStarted == 0;
			}
		}

		public bool IsFreeOffersEnabled {
			get {
				return PlayerLevel >= 2;
			}
		}
		
		/// <summary>
		/// Levels above 19 share the top title: level 25 looks up the text key pl_rank_19.
		/// </summary>
		public string LevelTitle {
			get {
				return LanguageManager.Instance.GetText(string.Format ("pl_rank_{0}", Mathf.Min (19, PlayerLevel)));
			}
		}
		
		public BoosterInventory BoosterInventory {
			get { return _boosterInventory; }
		}
		
		public ClothingInventory ClothingInventory { get { return _clothingInventory; } }
		
		public UpgradeInventory UpgradeInventory { get { return _upgradeInventory; } }
		
		public CollectibleInventory CollectibleInventory { get { return _collectibleInventory; } }
		
		public GameplaySettings GameplaySettings { get { return _gameplaySettings; } }
		
		/// <summary>
		/// Once any purchase is detected, the flag latches true and the purchase manager is no
		/// longer queried. While the flag is false, the manager is asked on every read.
		/// </summary>
		public bool IsPayingUser {
			get {
				if(!_isPayingUser) {
					_isPayingUser = PurchaseManager.Instance.HasPurchasedAnything();
				}
				return _isPayingUser;
			}
		}
		
		public int PaidTiersSum {
			get {
				return _paidTiersSum;
			}
		}
		
		public int CoinBalance {
			get {
				return _coinBalance;
			}
		}
		
		public int AlltimeCoinsCollected {
			get {
				return _alltimeCoinsCollected;
			}
		}
		
		public int AlltimeCoinsSpent {
			get {
				return _alltimeCoinsSpent;
			}
		}

		/// <summary>
		/// Counts toward lifetime collected coins, unlike GiveBonusCoins, which only raises the
		/// balance.
		/// </summary>
		public void GiveCoins (int pCoinAmount)
		{
			_coinBalance += pCoinAmount;
			_alltimeCoinsCollected += pCoinAmount;
			OnCoinBalanceChanged();
		}
		
		public void GiveBonusCoins(int pCoinAmount)
		{
			_coinBalance += pCoinAmount;
			OnCoinBalanceChanged();
		}

		/// <summary>
		/// Validates before changing anything, so a throw leaves the balance and totals as they
		/// were. For example, with 30 coins, taking 30 leaves 0, while taking 31 throws
		/// InvalidOperationException.
		/// </summary>
		public void TakeCoins (int pCoinAmount)
		{
			if (pCoinAmount < 0) {
				throw new ArgumentOutOfRangeException ("pCoinAmount");
			}
			if (pCoinAmount > _coinBalance) {
				throw new InvalidOperationException ("Insufficient balance");
			}
			_coinBalance -= pCoinAmount;
			_alltimeCoinsSpent += pCoinAmount;
			OnCoinBalanceChanged();
		}

		/// <summary>
		/// The null check skips raising when nobody is subscribed, which is always the case for the
		/// Reset call made by the constructor.
		/// </summary>
		private void OnCoinBalanceChanged ()
		{
			if (CoinBalanceChanged != null) {
				CoinBalanceChanged();
			}
		}

		/// <summary>
		/// Tiers add up: purchases of tier 2 and tier 3 give a sum of 5, which is saved as
		/// payingUserLevel.
		/// </summary>
		public void OnPurchase (int tier)
		{
			_paidTiersSum += tier;
		}

		/// <summary>
		/// Snapshots the equipped items into a new settings object, with the skin id fixed as
		/// GenericMale.
		/// </summary>
		public PlayerCustomizationSettings GetCustomizationSettings ()
		{
			return new PlayerCustomizationSettings() {
				HatId = EquippedHat,
				SkinColorIndex = EquippedSkinColorIndex,
				ShirtColorIndex = EquippedShirtColorIndex,
				PantsColorIndex = EquippedPantsColorIndex,
				SkinId = "GenericMale"
			};
		}
		
		/// <summary>
		/// Restores a fresh-player state. Timers start now with a streak of 1, the balance,
		/// lifetime totals and purchase flags are zeroed, inventories are emptied, and the equipped
		/// look is set to the branding and database defaults. It ends by raising CoinBalanceChanged
		/// so listeners see the zero balance.
		/// </summary>
		public void Reset ()
		{
			DesiredLanguage = string.Empty;
			_lastPlayed = DateTime.Now;
			FirstTimePlayed = DateTime.Now;
			TimeSinceLastSession = TimeSpan.Zero;
			CalendarDaysSinceLastSession = 0;
			ConsecutiveDaysPlayed = 1;
			IsFirstSessionOfTheDay = false;
			
			_alltimeTimesPlayed = 0;
			_alltimeHighestScore = 0;
			_alltimeHighestFloor = 0;
			_alltimeHighestCombos = 0;
			_alltimeHighestCoins = 0;
			_alltimeCoinsCollected = 0;
			_alltimeCoinsSpent = 0;
			_coinBalance = 0;
			_boosterInventory.Reset ();
			_clothingInventory.Reset ();
			_upgradeInventory.ResetAll ();
			_collectibleInventory.RemoveAllCollectibles();
			_isPayingUser = false;
			_paidTiersSum = 0;
			
			EquippedSkinColorIndex = IcyTowerBranding.Instance.DefaultSkinColor;
			EquippedPantsColorIndex = IcyTowerBranding.Instance.DefaultPantsColor;
			EquippedShirtColorIndex = IcyTowerBranding.Instance.DefaultShirtColor;
			EquippedHat = ScriptableDatabase<HatDatabase>.Instance.DefaultHat.Id;
			
			OwnsPermanentDoubleCoinUnlock = false;
			OwnsPermanentHigherStartFloorUnlock = false;
			OwnsStarterPack = false;
			HasLikedFacebook = false;
			HasFollowedTwitter = false;
			IsFacebookPublishEnabled = false;
			HasReceivedFacebookConnectReward = false;
			FirstPurchasedItemDate = DateTimeExtensions.UnixEpoch;
			FirstPurchasedRealmoneyItemDate = DateTimeExtensions.UnixEpoch;
			LastPurchasedItemDate = DateTimeExtensions.UnixEpoch;
			LastPurchasedRealmoneyItemDate = DateTimeExtensions.UnixEpoch;
			// A new PlayerStats object replaces the old one, so any code still holding the
			// previous Stats reference keeps the old data.
			Stats = new PlayerStats();
			
			_stuntsProgress.Reset();
			PlayerLevel = 0;
			StuntPoints = 0;
			LocalNotificationRewardsCashed = 0;
			DailyRewardIsAvailable = false;
			
			UseTouchControl = false;
			ShowedInputTipLastTime = false;
			ShowedInputTipTimes = 0;
			FixedTokenRewardsCollectedCount = 0;
			
			OnCoinBalanceChanged();
		}

		/// <summary>
		/// Reconciles the highest floor with the Facebook leaderboard entry, and the higher value
		/// wins. A higher remote floor is adopted and the profiles are saved; a higher local floor
		/// is submitted; equal values or a missing entry change nothing. For example, local 120
		/// against remote 90 submits 120.
		/// </summary>
		public void SyncWithFacebook ()
		{
			FacebookScoresManager.Entry entry = FacebookScoresManager.Instance.MyEntry;
			if (entry == null)
				return;
			if (entry.HighestFloor > _alltimeHighestFloor) {
				_alltimeHighestFloor = entry.HighestFloor;
				PlayerProfileRegistry.Instance.SaveProfiles ();
				Debug.Log ("Overwrote local score with Facebook score");
			} else if (entry.HighestFloor < _alltimeHighestFloor) {
				FacebookScoresManager.Instance.SubmitScore (_alltimeHighestFloor);
				Debug.Log ("Overwrote Facebook score with local score");
			}
		}
		
		/// <summary>
		/// A round counts as a personal best if any one of floor, score, combo or coins beats its
		/// record, checked before the records are raised. For example, with records of floor 50 and
		/// score 900, a round with floor 40 and score 1000 resets the no-best counter and lifts
		/// only the score record. A round that beats none adds one to the counter, and every call
		/// counts one more time played.
		/// </summary>
		public void RoundCompleted (int _topFloorThisRound, int _scoreThisRound, int _topComboThisRound, int _coinsCollectedThisRound) {
			bool achievedPersonalBest = false;
			if(AlltimeHighestFloor < _topFloorThisRound) achievedPersonalBest = true;
			if(AlltimeHighestScore < _scoreThisRound) achievedPersonalBest = true;
			if(AlltimeHighestCombos < _topComboThisRound) achievedPersonalBest = true;
			if(AlltimeHighestCoins < _coinsCollectedThisRound) achievedPersonalBest = true;

			_alltimeHighestFloor = Mathf.Max (_alltimeHighestFloor, _topFloorThisRound);
			_alltimeHighestScore = Mathf.Max (_alltimeHighestScore, _scoreThisRound);
			_alltimeHighestCombos = Mathf.Max (_alltimeHighestCombos, _topComboThisRound);
			_alltimeHighestCoins = Mathf.Max (_alltimeHighestCoins, _coinsCollectedThisRound);
			_alltimeTimesPlayed++;

			if(achievedPersonalBest) {
				TimesPlayedWithoutAchievingPersonalBest = 0;
			} else {
				TimesPlayedWithoutAchievingPersonalBest ++;
			}
		}

		/// <summary>
		/// Each item id is a "type:value" token split on colons, and any token that does not give
		/// exactly two parts, such as "hat" or "a:b:c", is logged and skipped. Boosters are granted
		/// one at a time by id and hats by id. Pants and shirt values are parsed as colour indices:
		/// a non-numeric value falls back to 0, and a negative one makes the grant throw. Unknown
		/// types are ignored without a warning.
		/// </summary>
		public void GiveItems (IEnumerable<string> pItemIDs)
		{
			foreach (string token in pItemIDs) {
				var tokenComponents = token.Split (new char[]{ ':' });
				if (tokenComponents.Length != 2) {
					Debug.LogWarning ("Unparseable reward item: " + token);
					continue;
				}
				
				var type = tokenComponents [0];
				var value = tokenComponents [1];
				int intValue = 0;
				int.TryParse (value, out intValue);
				
				switch (type) {
				case "booster":
					BoosterInventory.GiveBoosters (value, 1);
					break;
					
				case "hat":
					ClothingInventory.GiveHat (value);
					break;
					
				case "pants":
					ClothingInventory.GivePantsColor (intValue);
					break;
					
				case "shirt":
					ClothingInventory.GiveShirtColor (intValue);
					break;
					
				}
			}
		}
		
		/// <summary>
		/// The keys here must match those read in Deserialize. First- and last-played times are
		/// stored as int Unix times and the other dates as floats. Nested inventories, stunts
		/// progress and stats are embedded as their own JSON values.
		/// </summary>
		public JValue Serialize ()
		{
			JValue data = JValue.EmptyObject;
			data.Add ("name", Name);
			data.Add ("lang", DesiredLanguage);
			data.Add ("timesPlayedWithoutPersonalBest", TimesPlayedWithoutAchievingPersonalBest);
			data.Add ("firstPlayed", (int)FirstTimePlayed.ToUnixTime ());
			data.Add ("lastPlayed", (int)_lastPlayed.ToUnixTime ());
			data.Add ("consecutiveDaysPlayed", ConsecutiveDaysPlayed);
			data.Add ("totalDaysPlayed", TotalDaysPlayed);
			data.Add ("stuntPoints", StuntPoints);
			data.Add ("stuntLevel", PlayerLevel);
			data.Add ("colorSkin", EquippedSkinColorIndex);
			data.Add ("colorShirt", EquippedShirtColorIndex);
			data.Add ("colorPants", EquippedPantsColorIndex);
			data.Add ("hat", EquippedHat);
			data.Add ("lastPlayedGameStarted", (float)LastPlayedGameStarted.ToUnixTime ());
			data.Add ("secondLastPlayedGameStarted", (float)SecondLastPlayedGameStarted.ToUnixTime ());
			data.Add ("lastTimeSeenCreditsScreen", (float)LastTimeSeenCreditsScreen.ToUnixTime ());
			data.Add ("touchTutorialSeen", (float)TouchTutorialSeen.ToUnixTime ());
			data.Add ("tiltTutorialSeen", (float)TiltTutorialSeen.ToUnixTime ());
			data.Add ("coins", _coinBalance);
			data.Add ("alltimeCoins", _alltimeCoinsCollected);
			data.Add ("alltimeHighestScore", _alltimeHighestScore);
			data.Add ("alltimeHighestCombos", _alltimeHighestCombos);
			data.Add ("alltimeHighestFloor", _alltimeHighestFloor);
			data.Add ("alltimeHighestCoins", _alltimeHighestCoins);
			data.Add ("alltimeTimesPlayed", _alltimeTimesPlayed);
			data.Add ("alltimeSpent", _alltimeCoinsSpent);
			data.Add ("localnotifrewards", LocalNotificationRewardsCashed);
			data.Add ("boosters", _boosterInventory.Serialize ());
			data.Add ("upgrades", _upgradeInventory.Serialize ());
			data.Add ("clothing", _clothingInventory.Serialize ());
			data.Add ("collectibles", _collectibleInventory.Serialize ());
			data.Add ("isPayingUser", _isPayingUser);
			data.Add ("payingUserLevel", _paidTiersSum);
			data.Add ("facebookPublishEnabled", IsFacebookPublishEnabled);
			data.Add ("facebookHasReceivedConnectReward", HasReceivedFacebookConnectReward);
			data.Add ("special_permadoublecoins", OwnsPermanentDoubleCoinUnlock);
			data.Add ("special_permastartfloor", OwnsPermanentHigherStartFloorUnlock);
			data.Add ("special_starterpack", OwnsStarterPack);
			data.Add ("special_facebook", HasLikedFacebook);
			data.Add ("special_twitter", HasFollowedTwitter);
			data.Add ("first_purchase", (float)FirstPurchasedItemDate.ToUnixTime ());
			data.Add ("first_rm_purchase", (float)FirstPurchasedRealmoneyItemDate.ToUnixTime ());
			data.Add ("last_purchase", (float)LastPurchasedItemDate.ToUnixTime ());
			data.Add ("last_rm_purchase", (float)LastPurchasedRealmoneyItemDate.ToUnixTime ());
			data.Add ("faa_seen", FeaturedAppAlertsSeen);
			data.Add ("offers_redeemed", OffersRedeemed);
			data.Add ("stunts", _stuntsProgress.Serialize ());
			data.Add ("stats", Stats.Serialize());
			data.Add ("useTouchControl", UseTouchControl);
			data.Add ("showedInputTipTimes", ShowedInputTipTimes);
			data.Add ("showedInputTipLastTime", ShowedInputTipLastTime);
			data.Add ("fixedRewardsCollected", FixedTokenRewardsCollectedCount);
			return data;
		}
		
		/// <summary>
		/// A null argument falls back to Reset. Otherwise every field is overwritten from the keys
		/// Serialize writes. The equipped hat falls back to the default hat when its value is null,
		/// and a missing firstPlayed key takes the current time.
		/// </summary>
		public void Deserialize (JValue pJson)
		{
			if (pJson == null) {
				Reset ();
				return;
			}
		
			Name = (string)pJson ["name"];
			DesiredLanguage = (string)pJson["lang"];
			TimesPlayedWithoutAchievingPersonalBest = (int)pJson ["timesPlayedWithoutPersonalBest"];
			StuntPoints = (int)pJson ["stuntPoints"];
			PlayerLevel = (int)pJson ["stuntLevel"];
			EquippedSkinColorIndex = (int)pJson["colorSkin"];
			EquippedShirtColorIndex = (int)pJson ["colorShirt"];
			EquippedPantsColorIndex = (int)pJson ["colorPants"];
			// The float timestamps go through the JSON-aware converter, whereas lastPlayed and
			// firstPlayed below are read as ints and converted with FromUnixTime.
			LastPlayedGameStarted = DateTimeExtensions.FromJsonUnixTime (pJson ["lastPlayedGameStarted"]);
			SecondLastPlayedGameStarted = DateTimeExtensions.FromJsonUnixTime (pJson ["secondLastPlayedGameStarted"]);
			LastTimeSeenCreditsScreen = DateTimeExtensions.FromJsonUnixTime(pJson["lastTimeSeenCreditsScreen"]);
			TouchTutorialSeen = DateTimeExtensions.FromJsonUnixTime (pJson ["touchTutorialSeen"]);
			TiltTutorialSeen = DateTimeExtensions.FromJsonUnixTime (pJson ["tiltTutorialSeen"]);
			if(pJson["hat"].IsNull) {
				EquippedHat = ScriptableDatabase<HatDatabase>.Instance.DefaultHat.Id;
			} else {
				EquippedHat = (string)pJson["hat"];
			}
			_coinBalance = (int)pJson ["coins"];
			_alltimeCoinsCollected = (int)pJson ["alltimeCoins"];
			_alltimeHighestScore = (int)pJson ["alltimeHighestScore"];
			_alltimeHighestCombos = (int)pJson ["alltimeHighestCombos"];
			_alltimeHighestFloor = (int)pJson ["alltimeHighestFloor"];
			_alltimeTimesPlayed = (int)pJson ["alltimeTimesPlayed"];
			_alltimeHighestCoins = (int)pJson ["alltimeHighestCoins"];
			_alltimeCoinsSpent = (int)pJson ["alltimeSpent"];
			LocalNotificationRewardsCashed = (int)pJson ["localnotifrewards"];
			_boosterInventory.Deserialize (pJson ["boosters"]);
			_upgradeInventory.Deserialize (pJson ["upgrades"]);
			_clothingInventory.Deserialize (pJson ["clothing"]);
			_collectibleInventory.Deserialize(pJson["collectibles"]);
			_isPayingUser = (bool)pJson ["isPayingUser"];
			_paidTiersSum = (int)pJson ["payingUserLevel"];
			IsFacebookPublishEnabled = (bool)pJson ["facebookPublishEnabled"];
			HasReceivedFacebookConnectReward = pJson ["facebookHasReceivedConnectReward"].BoolValue;
			OwnsPermanentDoubleCoinUnlock = pJson ["special_permadoublecoins"].BoolValue;
			OwnsPermanentHigherStartFloorUnlock = pJson ["special_permastartfloor"].BoolValue;
			OwnsStarterPack = pJson ["special_starterpack"].BoolValue;
			HasLikedFacebook = (pJson ["special_facebook"]).BoolValue;
			HasFollowedTwitter = (pJson ["special_twitter"]).BoolValue;
			FeaturedAppAlertsSeen = (int)pJson ["faa_seen"];
			OffersRedeemed = (int)pJson ["offers_redeemed"];
			FirstPurchasedItemDate = DateTimeExtensions.FromJsonUnixTime(pJson["first_purchase"]);
			FirstPurchasedRealmoneyItemDate = DateTimeExtensions.FromJsonUnixTime(pJson["first_rm_purchase"]);
			LastPurchasedItemDate = DateTimeExtensions.FromJsonUnixTime(pJson["last_purchase"]);
			LastPurchasedRealmoneyItemDate = DateTimeExtensions.FromJsonUnixTime(pJson["last_rm_purchase"]);
			_stuntsProgress.Deserialize (pJson["stunts"]);
			Stats.Deserialize (pJson ["stats"]);
			// The streak counters and last-played time must be loaded before RefreshSession runs,
			// because it advances them relative to the saved session.
			ConsecutiveDaysPlayed = (int)pJson ["consecutiveDaysPlayed"];
			TotalDaysPlayed = (int)pJson ["totalDaysPlayed"];
			_lastPlayed = DateTimeExtensions.FromUnixTime ((int)pJson ["lastPlayed"]);
			if(pJson.ContainsKey("firstPlayed")) {
				FirstTimePlayed = DateTimeExtensions.FromUnixTime ((int)pJson ["firstPlayed"]);
			} else {
				FirstTimePlayed = DateTime.Now;
			}
			
			UseTouchControl = (bool)pJson["useTouchControl"];
			ShowedInputTipTimes = (int)pJson["showedInputTipTimes"];
			ShowedInputTipLastTime = (bool)pJson["showedInputTipLastTime"];
			FixedTokenRewardsCollectedCount = (int)pJson["fixedRewardsCollected"];
			
			// Updates the day-based counters against the loaded last-played time and stamps that
			// time with now. Listeners are then told the balance was replaced.
			RefreshSession ();
			OnCoinBalanceChanged();
		}

		/// <summary>
		/// Compares calendar days, not elapsed hours: each time becomes a count of whole days since
		/// the Unix epoch, by truncation, and the two counts are subtracted. For example, a last
		/// session at 23:50 and a refresh at 00:10 the next day give 1 day, although only 20
		/// minutes passed. Because the last-played time is then set to now, a second refresh on the
		/// same day sees a gap of 0.
		/// </summary>
		public void RefreshSession ()
		{
			TimeSinceLastSession = DateTime.Now.Subtract(_lastPlayed);
			CalendarDaysSinceLastSession = (int)(DateTime.Now - DateTimeExtensions.UnixEpoch).TotalDays - (int)(_lastPlayed - DateTimeExtensions.UnixEpoch).TotalDays;
			CalendarDaysSinceFirstTimePlayed = (int)(DateTime.Now - DateTimeExtensions.UnixEpoch).TotalDays - (int)(FirstTimePlayed - DateTimeExtensions.UnixEpoch).TotalDays;
			// A gap of exactly one day extends the streak. Any other nonzero gap, including a
			// negative one when the clock moved backwards, restarts it at 1. Both cases mark a
			// first session of the day and make the daily reward available. A same-day refresh
			// only clears IsFirstSessionOfTheDay and leaves the reward flag as it was.
			if(CalendarDaysSinceLastSession == 1) {
				IsFirstSessionOfTheDay = true;
				DailyRewardIsAvailable = true;
				ConsecutiveDaysPlayed += 1;
				TotalDaysPlayed += 1;
			} else if(CalendarDaysSinceLastSession != 0) {
				IsFirstSessionOfTheDay = true;
				DailyRewardIsAvailable = true;
				ConsecutiveDaysPlayed = 1;
				TotalDaysPlayed += 1;
			} else {
				IsFirstSessionOfTheDay = false;
			}
			
			// update _lastPlayed
			_lastPlayed = DateTime.Now;
		}
	}
}
