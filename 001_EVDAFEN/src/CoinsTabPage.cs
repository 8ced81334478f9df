/*
 * Runs the coins shop tab, which offers a permanent double-coins unlock, free coin offers (an
 * offer wall plus like and follow social rewards) and coin packs sold through the in-app purchase
 * manager. RebuildPanels recreates the whole list from the active profile every time the tab is
 * shown, and RefreshPanelStates then updates the IAP panels and lays the list out. Button clicks
 * are routed by the panel's Extra object: coin packs and special unlocks go to the store behind a
 * loading overlay, and the offer wall opens directly. The social offers open a web page and grant
 * bonus coins once, through a delayed check. Other pages can jump here through Focus100kPurchase
 * and FocusFreeCoins.
 */
using UnityEngine;
using EVDAFEN;

public class CoinsTabPage : TabPage
{
    private const string _FACEBOOK_URL = "http://www.social-page.example/game";
    private const string _TWITTER_URL = "http://www.follow-page.example/game";
    /// <summary>
    /// Coins granted once for each social action; the same value is reported as the reward in the
    /// metric.
    /// </summary>
    private const int _SOCIAL_BONUS_COINS = 100;

    public MyStuffFoldoutList InventoryList;
    public LoadingOverlayBehaviour LoadingOverlay;
    /// <summary>
    /// A single ribbon object, reattached to the first plain coin pack on each rebuild.
    /// </summary>
    public Transform BestValueRibbon;

    /// <summary>
    /// Set when a social link is opened and cleared when its reward is granted, so the delayed
    /// check knows which page was visited.
    /// </summary>
    private bool _didClickFacebook, _didClickTwitter;

    /// <summary>
    /// Clears the list and adds panels in display order. Every visibility decision reads the
    /// profile at call time, so calling this after a purchase or reward is what hides or removes
    /// finished offers.
    /// </summary>
    private void RebuildPanels ()
    {
        var language = LanguageManager.Instance;
        InventoryList.Clear ();
        InventoryList.AddLocalizedInformationPanel ("ms_info_coinsmisc", "ms_info_coinsmisc_hdr");
        var doubleCoinsPanel = InventoryList.AddIAPItem (ScriptableDatabase<IAPDatabase>.Instance.PermanentDoubleCoins, "ms_button_buy", OnBuyButtonClicked);

        // Once owned, the panel stays in the list but can no longer be bought.
        if(PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentDoubleCoinUnlock)
        {
            doubleCoinsPanel.HideActionButton();
            doubleCoinsPanel.HideCost();
        }

        if (PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled) {
            InventoryList.AddLocalizedInformationPanel ("ms_info_offers", "ms_info_offers_hdr");

            // The offer wall appears only in the live version and once its manager has
            // initialized; otherwise the free offers header can show with only the social panels,
            // or with none.
            if (LiveSettingsManager.Instance.IsLiveVersion && OfferWallManager.Instance.IsInitialized) {
                var offerWallPanel = InventoryList.AddIAPItem (ScriptableDatabase<IAPDatabase>.Instance.OfferWall, "ms_button_get", OnBuyButtonClicked);
                offerWallPanel.HideCost ();
            }

            // A social panel is left out once rewarded, so each can earn coins only once per
            // profile.
            if (!PlayerProfileRegistry.Instance.ActiveProfile.HasLikedFacebook) {
                var facebookPanel = InventoryList.AddIAPItem (ScriptableDatabase<IAPDatabase>.Instance.LikeOnFacebook, "ms_button_like", OnBuyButtonClicked);
                facebookPanel.HideCost ();
            }

            if (!PlayerProfileRegistry.Instance.ActiveProfile.HasFollowedTwitter) {
                var twitterPanel = InventoryList.AddIAPItem (ScriptableDatabase<IAPDatabase>.Instance.FollowOnTwitter, "ms_button_follow", OnBuyButtonClicked);
                twitterPanel.HideCost ();
            }
        }

        InventoryList.AddLocalizedInformationPanel ("ms_info_coins", "ms_info_coins_hdr");

        bool markFirstAsBestValue = true;

        // hasHat decides whether the 100000-coin pack is replaced by the hat bundle.
        bool hasHat = PlayerProfileRegistry.Instance.ActiveProfile.ClothingInventory.HasHat
            (ScriptableDatabase<IAPDatabase>.Instance.HatAnd100k.HatId);

        var sorted = ScriptableDatabase<IAPDatabase>.Instance.GetSortedCoinPacks();

        foreach (IAPDatabase.CoinPack d in sorted)
        {
            // Packs with zero or negative coin counts are skipped.
            if(d.ActualCoinsCount <= 0)
                continue;

            // While the hat is not owned, the pack with exactly 100000 coins shows as the hat
            // bundle panel instead; once the hat is owned, the plain pack appears.
            if(d.ActualCoinsCount == 100000 && !hasHat)
            {
                var specialPanel = InventoryList.AddIAPItem(ScriptableDatabase<IAPDatabase>.Instance.HatAnd100k,
                                                            "ms_button_buy", OnBuyButtonClicked);
                specialPanel.HideCost();
            }
            else
            {
                var panel = InventoryList.AddSubCaptionedItem (d.IconId,
                                                               language.GetText("ms_coinpack_subcaption", d.ActualCoinsCount),
                                                               language.GetText(d.NameStringId), language.GetText(d.DescriptionStringId)
                                                               );
                panel.HideCost();
                panel.ActionButtonText = language.GetText ("ms_button_buy");
                panel.ActionButtonClicked += OnBuyButtonClicked;
                panel.Extra             = d;
                panel.IsLockVisible     = false;
                
                // The ribbon goes on the first plain pack in sorted order; if the bundle takes the
                // first spot, the next pack gets it. Reparenting makes the ribbon follow that
                // panel's icon.
                if (markFirstAsBestValue)
                {
                    // Move (Unity) the best value ribbon to top of first one.
                    BestValueRibbon.parent           = panel.IconObject.transform;
                    BestValueRibbon.localPosition    = new Vector3(0.023f, -0.12f, -0.3f);
                    BestValueRibbon.gameObject.SetActive   (true);
                    
                    markFirstAsBestValue = false;
                }
            }
        }
    }

    /// <summary>
    /// Switches to this page and opens the 100k coins offer.
    /// </summary>
    public void Focus100kPurchase ()
    {
        // Switches pages first, then searches; the bundle panel is matched by reference. If the
        // hat is already owned there is no bundle panel, and the method stops after switching.
        TabbedContainer.SwitchToPage (this);
        foreach (var panel in InventoryList.Panels)
        {
            if (panel.Extra == ScriptableDatabase<IAPDatabase>.Instance.HatAnd100k)
            {
                InventoryList.FocusPanel (panel);
                panel.Open ();
                return;
            }
        }
    }

    /// <summary>
    /// Scrolls to and opens the first free coins offer.
    /// </summary>
    public void FocusFreeCoins ()
    {
        // Opens the first of the three free offers in list order, and does nothing when none is
        // present, for example when free offers are disabled.
        foreach (var panel in InventoryList.Panels)
        {
            if (panel.Extra == ScriptableDatabase<IAPDatabase>.Instance.OfferWall 
                || panel.Extra == ScriptableDatabase<IAPDatabase>.Instance.LikeOnFacebook
                || panel.Extra == ScriptableDatabase<IAPDatabase>.Instance.FollowOnTwitter)
            {
                InventoryList.FocusPanel (panel);
                panel.Open ();
                return;
            }
        }
    }

    protected void Start ()
    {
    }

    public override void OnSwitchedFrom ()
    {
        base.OnSwitchedFrom ();
        foreach (FoldoutListPanel panel in InventoryList.Panels)
        {
            panel.OnHide ();
        }
    }

    public override void OnSwitchedTo ()
    {
        base.OnSwitchedTo ();
        // Rebuilt on every switch so ownership and reward changes made elsewhere appear, and the
        // IAP states are refreshed afterwards.
        RebuildPanels ();
        RefreshPanelStates ();
    }

    /// <summary>
    /// Only IAP shop panels are refreshed, and the layout runs once after all of them.
    /// </summary>
    private void RefreshPanelStates ()
    {
        foreach (var generic in InventoryList.Panels)
        {
            var panel = generic as ShopItemPanel;
            if (panel == null) continue;
            if (!panel.IsIAP) continue;
            panel.RefreshIAPPanel ();
        }
        InventoryList.LayoutPanels ();
    }

    protected void OnBuyButtonClicked (ShopItemPanel pPanel)
    {
        // Returns with a message before any branch, so nothing goes to the store and no link opens
        // while offline.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Menu.ShowPopup ("Message", MessagePopup.Parameters.MakeMessage (LanguageManager.Instance.GetText ("ms_nointernet_nopurchase"), delegate {
                return false;
            }));
            return;
        }

        IAPDatabase.CoinPack data = pPanel.Extra as IAPDatabase.CoinPack;
        if(data != null)
        {
            // Purchase coins.
            LoadingOverlay.Show ("ms_contacting_appstore");
            // The overlay is hidden on both outcomes, and the effects play only on success. The
            // SpecialUnlock cast below yields null for a coin pack, so nothing further runs.
            IAPManager.Instance.PurchaseCoinPack (data, delegate(bool pSuccess) {
                LoadingOverlay.Hide ();
                
                if(pSuccess)
                {
                    ShowBuySuccessEffects (pPanel);
                }
            });
        }

        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

        IAPDatabase.SpecialUnlock specialData = pPanel.Extra as IAPDatabase.SpecialUnlock;
        if (specialData != null)
        {
            if(specialData == ScriptableDatabase<IAPDatabase>.Instance.OfferWall)
            {
                // The wall opens at the panel's screen position, and the profiles are saved at
                // once.
                OfferWallManager.Instance.ShowOfferWall (pPanel.GetOfferWallScreenPosition ());
                PlayerProfileRegistry.Instance.SaveProfiles ();
            }
            else if(specialData == ScriptableDatabase<IAPDatabase>.Instance.LikeOnFacebook && !profile.HasLikedFacebook)
            {
                // Open facebook.
                WebUtility.OpenURL(_FACEBOOK_URL, true);
                // The flag only records the visit. CheckFacebookOrTwitter, invoked after 1 second,
                // decides the reward, and the already-liked condition above prevents repeats.
                _didClickFacebook = true;
                
                // Show dialog on return, with 1 second delay due to transition.
                Invoke ("CheckFacebookOrTwitter", 1);
            }
            else if(specialData == ScriptableDatabase<IAPDatabase>.Instance.FollowOnTwitter && !profile.HasFollowedTwitter)
            {
                // Open Twitter.
                WebUtility.OpenURL(_TWITTER_URL, true);
                _didClickTwitter = true;

                // Show dialog on return, with 1 second delay due to transition.
                Invoke ("CheckFacebookOrTwitter", 1);
            }
            else
            {
                // Purchase special one-off.
                LoadingOverlay.Show ("ms_contacting_appstore");
                // On success the button and cost are hidden, and the list is rebuilt so the bundle
                // and double-coins panels reflect the new ownership.
                IAPManager.Instance.PurchaseSpecialUnlock (specialData, delegate(bool pSuccess) {
                    LoadingOverlay.Hide ();
                    
                    if(pSuccess)
                    {
                        ShowBuySuccessEffects (pPanel);
                        pPanel.HideActionButton ();
                        pPanel.HideCost ();

                        RebuildPanels();
                        RefreshPanelStates();
                    }
                });
            }
        }       
    }

    // Checks the bool variables to see if we should reward coins for social actions.
    // Used for Facebook/Twitter buttons in the store.
    private void CheckFacebookOrTwitter ()
    {
        // Each reward needs both its click flag and no earlier reward. Setting the profile flag
        // and clearing the click flag makes a second invoke grant nothing.
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
        
        if(_didClickFacebook && !profile.HasLikedFacebook)
        {
            profile.GiveBonusCoins (_SOCIAL_BONUS_COINS);
            profile.HasLikedFacebook = true;
            _didClickFacebook = false;

            SendLikeMetric ("Facebook", _SOCIAL_BONUS_COINS);

            var messageParams = MessagePopup.Parameters.MakeMessage (LanguageManager.Instance.GetText("cs_thanks_facebook"), delegate {
                return false;
            });
            // The popup icon comes from the panel prefab's icon collection, using the offer's icon
            // id.
            messageParams.IconCollection    = InventoryList.PanelPrefab.IconObject.collection;
            messageParams.IconName          = ScriptableDatabase<IAPDatabase>.Instance.LikeOnFacebook.IconId;

            Menu.ShowPopup ("Message", messageParams);

            // The rebuild drops the rewarded panel, since the profile now marks the action as
            // done.
            RebuildPanels();
        }

        if(_didClickTwitter && !profile.HasFollowedTwitter)
        {
            profile.GiveBonusCoins (_SOCIAL_BONUS_COINS);
            profile.HasFollowedTwitter = true;
            _didClickTwitter = false;
            
            SendLikeMetric ("Twitter", _SOCIAL_BONUS_COINS);

            var messageParams = MessagePopup.Parameters.MakeMessage (LanguageManager.Instance.GetText("cs_thanks_twitter"), delegate {
                return false;
            });
            messageParams.IconCollection    = InventoryList.PanelPrefab.IconObject.collection;
            messageParams.IconName          = ScriptableDatabase<IAPDatabase>.Instance.FollowOnTwitter.IconId;
            
            Menu.ShowPopup ("Message", messageParams);
            
            RebuildPanels();
        }
    }

    void SendLikeMetric (string pType, int reward)
    {
        string eventName = "Liked";
        
        var dict = new System.Collections.Generic.Dictionary<string, string>();
        dict.Add ("type", pType);
        dict.Add ("reward", reward.ToString ());

        // Sends the type and the reward as strings, together with four standard parameters
        // combined by bitwise OR.
        IcyTowerMetrics.LogEvent (eventName, dict, IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank
                                                   | IcyTowerMetrics.StandardParams.CurrentCoins | IcyTowerMetrics.StandardParams.LifetimeCoins);
    }
}
