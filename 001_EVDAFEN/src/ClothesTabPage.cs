/*
 * Runs the clothing shop tab, where the player spends coins from the active profile to buy and
 * equip hats and shirt, pants and skin colors. RebuildList fills the foldout list with an
 * information panel for each category, followed by that category's items sorted by coin cost. Each
 * item panel keeps its database entry in Extra, which is how the click handler and RefreshPanel
 * tell hats from clothing colors. A click buys or equips the item, saves the profiles and
 * refreshes every panel; equipping redraws the mannequin one frame later through RebuildMannequin.
 * A live settings update only sets a flag, and the list is rebuilt the next time the tab is
 * switched to.
 */
using UnityEngine;
using EVDAFEN;
using System.Collections.Generic;

public class ClothesTabPage : TabPage
{
    /// <summary>
    /// Gives access to the in-game player sprite, so it reloads its clothes together with the
    /// mannequin.
    /// </summary>
    public GameContext GameContext;
    public AudioClip EquipSoundEffect;
    public MyStuffFoldoutList InventoryList;
    public PlayerBodySprite PlayerMannequin;
    /// <summary>
    /// Clothing color icons are taken from this collection; hat icons keep the list's default
    /// collection.
    /// </summary>
    public tk2dSpriteCollectionData ColorizedSpriteCollection;
    /// <summary>
    /// Visible from the start of a mannequin reload until its next-frame work has finished.
    /// </summary>
    public tk2dBaseSprite LoadingIndicator;

    /// <summary>
    /// Set by the live settings event and cleared in OnSwitchedTo, so a rebuild happens only when
    /// the tab is switched to.
    /// </summary>
    private bool _needsRebuild;

    protected void Start ()
    {
        // The list is built once here before subscribing, so the first build does not depend on a
        // settings event.
        RebuildList ();

        LoadingIndicator.gameObject.SetActive (false);
        // Draws the mannequin without waiting for the tab to open; RebuildMannequin turns the
        // indicator back on until its deferred work runs.
        RebuildMannequin (false);

        LiveSettingsManager.Instance.SettingsUpdated += OnSettingsUpdated;
    }

    protected void OnDestroy ()
    {
        // Unsubscribing keeps the live settings singleton from calling back into a destroyed page.
        LiveSettingsManager.Instance.SettingsUpdated -= OnSettingsUpdated;
    }

    private void OnSettingsUpdated ()
    {
        _needsRebuild = true;
    }

    private void RebuildList ()
    {
        // Clear comes first so a rebuild replaces the panels instead of appending to them; each
        // header panel is added just before its items, so the call order here is the display
        // order.
        InventoryList.Clear ();
        InventoryList.AddLocalizedInformationPanel ("ms_info_hats", "ms_info_hats_hdr");
        AddHats ();
        InventoryList.AddLocalizedInformationPanel ("ms_info_shirts", "ms_info_shirts_hdr");
        AddCategory (ScriptableDatabase<ClothesDatabase>.Instance.AllShirts);
        InventoryList.AddLocalizedInformationPanel ("ms_info_pants", "ms_info_pants_hdr");
        AddCategory (ScriptableDatabase<ClothesDatabase>.Instance.AllPants);
        InventoryList.AddLocalizedInformationPanel ("ms_info_skins", "ms_info_skins_hdr");
        AddCategory (ScriptableDatabase<ClothesDatabase>.Instance.AllSkins);
    }

    protected void AddHats ()
    {
        var language = LanguageManager.Instance;

        // Sorts by coin cost, ascending: hats costing 500, 100 and 250 are listed as 100, 250,
        // 500. Hats that are not AvailableInShop are skipped after sorting.
        IEnumerable<HatDatabase.HatData> sorted = ScriptableDatabase<HatDatabase>.Instance.AvailableHats.Sorted (delegate (HatDatabase.HatData a, HatDatabase.HatData b) {
            return a.GetCoinCost ().CompareTo (b.GetCoinCost ());
        });

        foreach (HatDatabase.HatData d in sorted) {
            if (d.AvailableInShop) {
                // The subcaption starts empty; RefreshPanel later sets it to the equipped caption
                // where that applies.
                var panel = InventoryList.AddSubCaptionedItem (d.IconId, language.GetText (d.NameStringId), string.Empty, language.GetText (d.DescriptionStringId));
                // Extra is the only link from the panel back to its data; OnActionButtonClicked
                // and RefreshPanel both cast it.
                panel.Extra = d;
                panel.ActionButtonClicked += OnActionButtonClicked;
                RefreshPanel (panel);
            }
        }
    }

    protected void AddCategory (ClothesDatabase.ClothingColorData[] pData)
    {
        var language = LanguageManager.Instance;

        IEnumerable<ClothesDatabase.ClothingColorData> sorted = pData.Sorted (delegate(ClothesDatabase.ClothingColorData a, ClothesDatabase.ClothingColorData b) {
            return a.GetCoinCost().CompareTo(b.GetCoinCost());
        });

        foreach (ClothesDatabase.ClothingColorData d in sorted)
        {
            if (!d.AvailableInShop)
            {
                continue;
            }
            var panel = InventoryList.AddSubCaptionedItem (d.IconId, language.GetText (d.NameStringId), string.Empty, language.GetText (d.DescriptionStringId));
            // Replaces the icon with the colorized version for this color entry.
            panel.SetIcon (ColorizedSpriteCollection, d.IconId);
            panel.Extra = d;
            panel.ActionButtonClicked += OnActionButtonClicked;
            RefreshPanel (panel);
        }
    }

    protected void OnActionButtonClicked (FoldoutListPanel pPanel)
    {
        // Whichever cast succeeds picks the branch. A panel whose Extra is neither type skips both
        // branches but still triggers the save and refresh at the end.
        ClothesDatabase.ClothingColorData data = pPanel.Extra as ClothesDatabase.ClothingColorData;
        HatDatabase.HatData hatData = pPanel.Extra as HatDatabase.HatData;

        if (data != null)
        {
            if (HasItem(data))
            {
                // Equip item.
                EquipSlot(data.Slot, data.ColorIndex);
                Audio.Play(EquipSoundEffect);
            }
            else
            {
                // Buy item.
                PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

                // HasItem is already false in this branch, so locked reduces to PlayerLevel <
                // LevelLock: level 2 against LevelLock 3 is locked, while level 3 is not.
                bool locked = profile.PlayerLevel < data.LevelLock && !HasItem(data);

                // Needs both enough coins and no lock. Coins are taken before the item is given
                // and equipped, and EquipSlot also redraws the mannequin.
                if (profile.CoinBalance >= data.GetCoinCost() && !locked)
                {
                    profile.TakeCoins(data.GetCoinCost());
                    GiveSlot(data.Slot, data.ColorIndex);
                    EquipSlot(data.Slot, data.ColorIndex);
                    ShowBuySuccessEffects(pPanel);

                    // A Shirt slot with ColorIndex 2 gives the product id "Shirt_2".
                    string productId = data.Slot.ToString() + "_" + data.ColorIndex.ToString();
                    LogPurchaseMetric(data.Slot.ToString(), productId, data.GetCoinCost());
                }
                else
                {
                    ShowBuyFailedEffects(pPanel);
                    // A locked item fails without the coin hint, because more coins would not
                    // unlock it.
                    if (!locked)
                    {
                        IAPManager.Instance.ShowBuyCoinsHint(data.GetCoinCost(), Menu, TabbedContainer);
                    }
                }
            }
        }
        else if (hatData != null)
        {
            PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
            // An owned hat is equipped directly, at no cost.
            if (profile.ClothingInventory.HasHat(hatData.Id))
            {
                profile.EquippedHat = hatData.Id;
                Audio.Play(EquipSoundEffect);
            }
            else
            {
                // A hat is locked either by rank or by its Locked flag; ownership is already ruled
                // out here.
                bool locked = (profile.PlayerLevel < hatData.LevelLock || hatData.Locked) && !profile.ClothingInventory.HasHat(hatData.Id);
                // This check comes before the coin check, so a hat tied to this product is never
                // bought with coins on this page, whatever the balance.
                if(hatData.OtherProductReference == "100kcoins")
                {
                    // This hat comes with the 100k coins product, so show that offer instead.
                    CoinsTabPage coinsTab = (CoinsTabPage)TabbedContainer.GetPageAtIndex(3);
                    coinsTab.Focus100kPurchase();
                }
                else if (profile.CoinBalance >= hatData.GetCoinCost() && !locked)
                {
                    profile.TakeCoins(hatData.GetCoinCost());
                    profile.ClothingInventory.GiveHat(hatData.Id);
                    profile.EquippedHat = hatData.Id;
                    ShowBuySuccessEffects(pPanel);

                    LogPurchaseMetric("Hat", hatData.Id, hatData.GetCoinCost());
                }
                else
                {
                    ShowBuyFailedEffects(pPanel);
                    if (!locked)
                    {
                        IAPManager.Instance.ShowBuyCoinsHint(hatData.GetCoinCost(), Menu, TabbedContainer);
                    }
                }  
            }
            // Runs after every hat outcome, including a failed purchase, because hat equipping
            // does not go through EquipSlot.
            RebuildMannequin();
        }

        // Saving and refreshing after every click keeps the stored profile and all panel states in
        // line with the new ownership and equipment.
        PlayerProfileRegistry.Instance.SaveProfiles ();
        RefreshAllPanels ();
    }

    void LogPurchaseMetric (string type, string product, int cost)
    {
        string eventName = "BoughtClothes";
        
        var dict = new Dictionary<string, string>();
        dict.Add ("product", product);
        // The event gets the cost as a purchase segment, while TryLogFirstPurchase below receives
        // the raw cost.
        dict.Add ("cost", IcyTowerMetrics.PurchaseSegment (cost).ToString ());
        dict.Add ("type", type);
        
        IcyTowerMetrics.LogEvent (eventName, dict, IcyTowerMetrics.StandardParams.Default);

        IcyTowerMetrics.TryLogFirstPurchase (type, product, cost);
    }

    public override void OnSwitchedFrom ()
    {
        base.OnSwitchedFrom ();

        // Tells each panel it is hidden when the user leaves the tab.
        foreach (FoldoutListPanel panel in InventoryList.Panels)
        {
            panel.OnHide();
        }
    }

    public override void OnSwitchedTo ()
    {
        base.OnSwitchedTo ();
        // Applies a rebuild deferred by OnSettingsUpdated before the panels are shown.
        if (_needsRebuild) {
            _needsRebuild = false;
            RebuildList ();
        }

        foreach (FoldoutListPanel panel in InventoryList.Panels)
        {
            panel.OnShow();
        }
        // Refreshing on every show picks up profile changes made while the tab was away, such as
        // coins bought elsewhere.
        RefreshAllPanels ();
    }

    protected void RefreshAllPanels ()
    {
        foreach (FoldoutListPanel panel in InventoryList.Panels)
        {
            // Information panels are not ShopItemPanels, so they are skipped.
            if (panel is ShopItemPanel)
            {
                RefreshPanel ((ShopItemPanel)panel);
            }
        }
    }

    /// <summary>
    /// Recomputes the button, captions, cost and lock visuals from the active profile. It runs for
    /// each new panel and, through RefreshAllPanels, after every click.
    /// </summary>
    protected void RefreshPanel (ShopItemPanel pPanel)
    {
        var language = LanguageManager.Instance;
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
        ClothesDatabase.ClothingColorData data = pPanel.Extra as ClothesDatabase.ClothingColorData;
        HatDatabase.HatData hatData = pPanel.Extra as HatDatabase.HatData;

        if (data != null)
        {
            bool locked = profile.PlayerLevel < data.LevelLock && !HasItem (data);
            pPanel.IsLockVisible = locked;

            if (HasItem (data))
            {
                int equippedIndex = GetEquippedIndexForSlot (data.Slot);
                // Only the color index currently worn in this slot shows as equipped, with its
                // action button hidden because there is nothing to do.
                if (equippedIndex == data.ColorIndex)
                {
                    pPanel.HideActionButton ();
                    pPanel.SubCaption = language.GetText("ms_caption_equipped");
                    pPanel.IsEquipIconVisible = true;
                }
                else
                {
                    pPanel.ActionButtonText = language.GetText("ms_button_equip");
                    pPanel.SubCaption = string.Empty;
                    pPanel.IsEquipIconVisible = false;
                }
                pPanel.HideCost ();
            }
            else
            {
                pPanel.ActionButtonText = language.GetText("ms_button_buy");
                pPanel.SetCoinCost (data.GetCoinCost ());
                pPanel.SubCaption = string.Empty;   

                // The displayed rank is LevelLock + 1, so LevelLock 4 shows as rank 5.
                pPanel.LockDescription = string.Format(language.GetText("ms_locked_by_rank"), data.LevelLock + 1);
                pPanel.Description = language.GetText(data.DescriptionStringId);

                pPanel.IsEquipIconVisible = false;
                // A locked item still shows its buy button, but the button is disabled.
                pPanel.IsActionButtonEnabled = !locked;
            }
        }
        else if(hatData != null)
        {
            bool locked = (profile.PlayerLevel < hatData.LevelLock || hatData.Locked) && !profile.ClothingInventory.HasHat (hatData.Id);
            pPanel.IsLockVisible = locked;

            if (profile.ClothingInventory.HasHat(hatData.Id))
            {
                if (profile.EquippedHat == hatData.Id)
                {
                    pPanel.HideActionButton ();
                    pPanel.SubCaption = language.GetText("ms_caption_equipped");
                    pPanel.IsEquipIconVisible = true;
                }
                else
                {
                    pPanel.ActionButtonText = language.GetText("ms_button_equip");
                    pPanel.SubCaption = string.Empty;   
                    pPanel.IsEquipIconVisible = false;
                }
                pPanel.HideCost ();
                // An owned hat always has its button enabled, since the only action left is
                // equipping.
                pPanel.IsActionButtonEnabled = true;
            }
            else
            {
                pPanel.ActionButtonText = language.GetText("ms_button_buy");
                pPanel.SetCoinCost (hatData.GetCoinCost ());
                pPanel.SubCaption = string.Empty;   

                // A Locked hat hides its cost. Without an OtherProductReference its button is
                // disabled; with one, the button is enabled, and OnActionButtonClicked routes it
                // to the referenced offer.
                if(hatData.Locked)
                {
                    pPanel.HideCost();
                    if(string.IsNullOrEmpty(hatData.OtherProductReference))
                    {
                        pPanel.IsActionButtonEnabled = false;
                        pPanel.LockDescription = language.GetText("ms_locked");
                    }
                    else
                    {
                        pPanel.IsActionButtonEnabled = true;
                        pPanel.ActionButtonText = language.GetText ("ms_button_showme");
                        pPanel.LockDescription = language.GetText("ms_locked_referenceother");
                    }
                    pPanel.IsLockVisible = true;
                }
                else
                {
                    pPanel.LockDescription = language.GetText("ms_locked_by_rank", hatData.LevelLock + 1);
                    pPanel.IsActionButtonEnabled = !locked;
                }
                pPanel.Description = language.GetText(hatData.DescriptionStringId);
                pPanel.IsEquipIconVisible = false;
            }
        }
    }

    /// <summary>
    /// Maps the slot to the matching inventory lookup; any other slot value counts as not owned.
    /// </summary>
    protected bool HasItem (ClothesDatabase.ClothingColorData pData)
    {
        ClothingInventory inventory = PlayerProfileRegistry.Instance.ActiveProfile.ClothingInventory;

        switch (pData.Slot)
        {
            case ClothesDatabase.ClothingSlot.Pants:
                return inventory.HasPantsColor (pData.ColorIndex);

            case ClothesDatabase.ClothingSlot.Shirt:
                return inventory.HasShirtColor (pData.ColorIndex);

            case ClothesDatabase.ClothingSlot.Skin:
                return inventory.HasSkinColor (pData.ColorIndex);

            default:
                return false;
        }
    }

    /// <summary>
    /// Returns -1 for any other slot, which matches no panel unless that panel's ColorIndex is -1.
    /// </summary>
    protected int GetEquippedIndexForSlot (ClothesDatabase.ClothingSlot pSlot)
    {
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

        switch (pSlot)
        {
            case ClothesDatabase.ClothingSlot.Pants:
                return profile.EquippedPantsColorIndex;

            case ClothesDatabase.ClothingSlot.Shirt:
                return profile.EquippedShirtColorIndex;

            case ClothesDatabase.ClothingSlot.Skin:
                return profile.EquippedSkinColorIndex;

            default:
                return -1;
        }
    }

    /// <summary>
    /// Slots outside the three listed cases are ignored.
    /// </summary>
    protected void GiveSlot (ClothesDatabase.ClothingSlot pSlot, int pIndex)
    {
        ClothingInventory inventory = PlayerProfileRegistry.Instance.ActiveProfile.ClothingInventory;

        switch (pSlot)
        {
            case ClothesDatabase.ClothingSlot.Pants:
                inventory.GivePantsColor (pIndex);
                break;

            case ClothesDatabase.ClothingSlot.Shirt:
                inventory.GiveShirtColor (pIndex);
                break;

            case ClothesDatabase.ClothingSlot.Skin:
                inventory.GiveSkinColor (pIndex);
                break;
        }
    }
    
    /// <summary>
    /// Writes the matching profile field, then rebuilds the mannequin even when the slot matched no
    /// case.
    /// </summary>
    protected void EquipSlot (ClothesDatabase.ClothingSlot pSlot, int pIndex)
    {
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

        switch (pSlot)
        {
            case ClothesDatabase.ClothingSlot.Pants:
                profile.EquippedPantsColorIndex = pIndex;
                break;
            
            case ClothesDatabase.ClothingSlot.Shirt:
                profile.EquippedShirtColorIndex = pIndex;
                break;
            
            case ClothesDatabase.ClothingSlot.Skin:
                profile.EquippedSkinColorIndex = pIndex;
                break;
        }

        RebuildMannequin ();
    }

    protected void Update()
    {
    }

    /// <summary>
    /// Grays the mannequin and shows the loading indicator at once. On the next frame it reloads
    /// both the mannequin and the in-game player sprite from the profile, plays the Huge clip,
    /// restores full white and hides the indicator.
    /// </summary>
    public void RebuildMannequin (bool pUseCoRoutine = true)
    {
        LoadingIndicator.gameObject.SetActive (true);
        PlayerMannequin.Color = new Color (0.4f, 0.4f, 0.4f, 1.0f);

        EVDAFEN.uFuga.Instance.DelayToNextFrame (delegate {
            PlayerMannequin.LoadSettingsFromProfile ();
            PlayerMannequin.ForcePlay (PlayerBodySprite.BodySpriteClipId.Huge);

            GameContext.Player.Sprite.LoadSettingsFromProfile ();
            
            LoadingIndicator.gameObject.SetActive (false);
            
            PlayerMannequin.Color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
        });
    }
}
