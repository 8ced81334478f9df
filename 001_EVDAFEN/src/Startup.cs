/*
 * Boots the game when the first scene starts. Awake loads extra localized strings when the
 * branding names a suffix. Start fixes the frame rate, initializes the metrics, settings,
 * purchase, leaderboard, social, offer-wall and ad services, and wires their events to the
 * handlers here. It then preloads several databases, logs a first-install event, prepares a game
 * and, half a second later, opens the daily reward menu or the start menu. Afterwards the handlers
 * show rate-limited interstitial ads on app resume and grant coins for offer-wall redemptions.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class Startup : MonoBehaviour
{
    public GameContext GameContext;
    public StartMenuState StartMenu;
    public MenuStateCollection MenuStateCollection;
    public LocalNotificationRewards LocalNotificationRewards;

    /// <summary>
    /// Flips after every shown unpause interstitial, so of two consecutive eligible resumes only
    /// the first shows an ad.
    /// </summary>
    private bool _blockNextInterstitial;
    /// <summary>
    /// Starts at the Unix epoch so the first resume always passes the two-minute check.
    /// </summary>
    private DateTime _lastUnpauseInterstitialTime = DateTimeExtensions.UnixEpoch;

    protected void Awake()
    {
        if (!string.IsNullOrEmpty(BrandingManifest<IcyTowerBranding>.Instance.LanguageExtraSuffix))
        {
            LanguageManager.Instance.LoadExtraStrings(BrandingManifest<IcyTowerBranding>.Instance.LanguageExtraSuffix);
        }
    }

    private void UpdateCrossPromos()
    {
        if (!string.IsNullOrEmpty(LiveSettingsManager.Instance.CrossPromoURL))
        {
            CrossPromotionManager.Instance.LoadPromosFromURL(LiveSettingsManager.Instance.CrossPromoURL);
        }
    }

    protected void Start()
    {
        Application.targetFrameRate = 60;

        uFuga.onApplicationPause += this.HandleApplicationPause;

        MetricsManager.Instance.Initialize();
        // GiveInstallReward is handed to Preload as its callback; cross promos are loaded once now
        // and again on every later settings update.
        LiveSettingsManager.Instance.Preload(this.GiveInstallReward);
        this.UpdateCrossPromos();
        LiveSettingsManager.Instance.SettingsUpdated += this.UpdateCrossPromos;
        PurchaseManager.Instance.RestorePurchases();
        LeaderboardManager.Instance.Initialize();

        string[] readPermissions = new []{ "user_birthday" };
        string[] writePermissions = new []{ "publish_actions" };
        // Score handling is initialized from the Authorized event, so the handler is attached
        // before Initialize.
        FacebookManager.Instance.Authorized += FacebookScoresManager.Instance.Initialize;
        FacebookManager.Instance.Initialize("YOUR_FACEBOOK_APP_ID", readPermissions, writePermissions);

        TwitterManager.Instance.Initialize("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

        // All three offer-wall handlers are attached before Initialize, so events raised during it
        // reach them.
        OfferWallManager.Instance.RedeemedCurrency += OnOfferRedeemed;
        OfferWallManager.Instance.Initialized += OnOfferInitialized;
        OfferWallManager.Instance.ShowedFeaturedOffer += OnShowedFeaturedOffer;
        OfferWallManager.Instance.Initialize();

        AdManager.Instance.Initialize("YOUR_AD_APP_ID", "YOUR_AD_APP_SIGNATURE");

        MonetizationTracking.TrackInstall();

        LocalNotificationRewards.CashinRewards();

        // preload some databases to make sure they won't be loaded during gameplay (hiccup)
        ScriptableDatabase<CoinPatternRewardDatabase>.Instance.Equals(null);
        ScriptableDatabase<HatDatabase>.Instance.Equals(null);
        ScriptableDatabase<ClothesDatabase>.Instance.Equals(null);

        // install event!
        if ( PlayerProfileRegistry.Instance.ActiveProfile.Stats.SessionsStarted == 0 )
        {
            // Logged only while the active profile has no started session, that is, on the first
            // run.
            IcyTowerMetrics.LogEvent("Install", IcyTowerMetrics.StandardParams.Connectivity);
        }

        // A game is prepared up front with a freshly created tower layout, before any menu is
        // shown.
        GameContext.PrepareGame(new GameParameters(GameContext.CreateTowerLayout()));

        // The starting menu is picked after a half-second delay; Invoke finds the method by name,
        // so renaming GoToStartingState breaks this call.
        Invoke("GoToStartingState", 0.5f);
    }

    /// <summary>
    /// Acts only on resume. Example, with an eligible menu: resumes at 0, 3 and 6 minutes show an
    /// ad, skip one, then show again; a resume at 1 minute is dropped by the two-minute check.
    /// </summary>
    private void HandleApplicationPause(bool pPause)
    {
        if (!pPause)
        {
            if ( (DateTime.Now - _lastUnpauseInterstitialTime).TotalMinutes < 2 )
            {
                // let's not show interstitial ads more than once per two minutes
                return;
            }
            
            // The timestamp moves before the popup and menu checks, so a resume that ends without
            // an ad still restarts the two-minute window.
            _lastUnpauseInterstitialTime = DateTime.Now;

            // Stays false when a popup is open or no menu state is active.
            bool showInterstitial = false;
            if ( MenuStateCollection.ActivePopup != null )
            {
                Debug.Log("Popup is open, can't show unpause interstitials");
            }
            else
            {
                if ( MenuStateCollection.ActiveState != null )
                {
                    showInterstitial = MenuStateCollection.ActiveState.AllowUnpauseInterstitials;
                }
            }
            if ( showInterstitial && LiveSettingsManager.Instance.ShowInterstitialOnPauseApplication )
            {
                if ( _blockNextInterstitial )
                {
                    // Bug in Android versions 2.1 and 2.3.3; on pause can occur right after ad has been displayed so need to lock showing every second unpause
                    _blockNextInterstitial = false;
                    Debug.Log("Blocked unpause interstitial");
                    return;
                }
                _blockNextInterstitial = true;
                // The same placement is prepared again right after showing it, readying the next
                // interstitial.
                AdManager.Instance.ShowAd("PauseMenuInterstitial", AdManager.AdType.Interstitial);
                AdManager.Instance.PrepareAd("PauseMenuInterstitial", AdManager.AdType.Interstitial);
                Debug.Log("Showing unpause interstitial");
                return;
            }
            else
            {
                Debug.Log("Current menu state doesn't allow unpause interstitials");
            }
        }
    }
    
    private void OnOfferInitialized()
    {
        // The featured offer is shown only when the profile has free offers enabled and the
        // settings mark a live build.
        if ( PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled && LiveSettingsManager.Instance.IsLiveVersion )
        {
            OfferWallManager.Instance.ShowFeaturedOffer();
        }
    }

    /// <summary>
    /// Runs as the settings preload callback. It grants coins and items only to a first-time
    /// player, and skips the item grant for a null or empty list.
    /// </summary>
    private void GiveInstallReward()
    {
        PlayerProfile activeProfile = PlayerProfileRegistry.Instance.ActiveProfile;
        if ( activeProfile.IsFirstTimePlaying )
        {
            LiveSettingsManager.InstallRewardSettings rewardSettings = LiveSettingsManager.Instance.InstallReward;
            activeProfile.GiveBonusCoins(rewardSettings.Coins);
            if ( rewardSettings.Items != null && rewardSettings.Items.Count > 0 )
            {
                activeProfile.GiveItems(rewardSettings.Items);
            }
        }
    }
    
    private void GoToStartingState()
    {
        // The first session of the day routes to the daily reward menu; any other session goes to
        // the start menu.
        if ( PlayerProfileRegistry.Instance.ActiveProfile.IsFirstSessionOfTheDay )
        {
            MenuStateCollection.SwitchToState("DailyReward");
        }
        else
        {
            MenuStateCollection.SwitchToState("Start");
        }
    }

    protected void OnShowedFeaturedOffer()
    {
        // Each shown featured offer increments the profile counter before the event is logged.
        PlayerProfileRegistry.Instance.ActiveProfile.FeaturedAppAlertsSeen++;
        IcyTowerMetrics.LogEvent("W3i_FAA", IcyTowerMetrics.StandardParams.FeaturedAppAlertsSeen | IcyTowerMetrics.StandardParams.Location);
    }
    
    protected void OnOfferRedeemed(string pCurrency, int pAmount)
    {
        // Only positive amounts of "coins", compared case-insensitively, are accepted; anything
        // else is just logged as a warning.
        if ( pCurrency.ToLower() == "coins" && pAmount > 0 )
        {
            PlayerProfileRegistry.Instance.ActiveProfile.GiveBonusCoins(pAmount);
            PlayerProfileRegistry.Instance.ActiveProfile.OffersRedeemed++;
            // The profile is saved right after the grant, and the menu texts are refreshed to show
            // the new balance.
            PlayerProfileRegistry.Instance.SaveProfiles();
            StartMenu.UpdateTexts();

            // The counter was just incremented, so it equals 1 only on the very first redemption.
            if ( PlayerProfileRegistry.Instance.ActiveProfile.OffersRedeemed == 1 )
            {
                IcyTowerMetrics.LogEvent("W3i_FirstRedeemedOffer", new Dictionary<string, string>() {{"coin_value", IcyTowerMetrics.SessionCoinsSegment(pAmount).ToString()}},
                                         IcyTowerMetrics.StandardParams.IsPaying | IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank | IcyTowerMetrics.StandardParams.FeaturedAppAlertsSeen);
            }

            IcyTowerMetrics.LogEvent("W3i_RedeemedOffer", new Dictionary<string, string>() {{"coin_value", IcyTowerMetrics.SessionCoinsSegment(pAmount).ToString()}, {"total_redeemed_count", PlayerProfileRegistry.Instance.ActiveProfile.OffersRedeemed.ToString()}},
                                     IcyTowerMetrics.StandardParams.IsPaying | IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank | IcyTowerMetrics.StandardParams.FeaturedAppAlertsSeen);
            Debug.Log("Redeemed " + pAmount + " of " + pCurrency);
        }
        else
        {
            Debug.LogWarning("Got strange redemption info: " + pAmount + " of " + pCurrency);
        }
    }
}
