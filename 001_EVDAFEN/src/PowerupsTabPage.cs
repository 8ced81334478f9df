/*
 * Builds the powerups tab of the My Stuff menu as a foldout list of level panels. It shows one
 * panel per powerup the player's level allows, plus an optional in-app purchase panel for the
 * permanent start floor. Rebuild fills the list from the powerup database in SortOrder and
 * remembers the player level it was built for. RefreshAllPanels rebuilds only when that level has
 * changed, then recomputes every shop panel through RefreshPanel. A click on a panel's action
 * button reaches OnBuyButtonClicked, which applies the same lock rule as RefreshPanel, charges
 * coins, raises the upgrade level, saves the profile and refreshes everything.
 */
using UnityEngine;
using EVDAFEN;

using Mathf = UnityEngine.Mathf;

/// <summary>
/// Lists the powerups and lets the player spend coins on unlocking and upgrading them
/// </summary>
public class PowerupsTabPage : TabPage
{
    public MyStuffMenuState MyStuffMenuState;

    public MyStuffFoldoutList InventoryList;

    public LoadingOverlayBehaviour LoadingOverlay;

    /// <summary>
    /// Starts at -1, so a refresh that runs before Start has built the list compares unequal to any
    /// player level of 0 or more and rebuilds.
    /// </summary>
    protected int lastBuildLevel = -1;
    protected void Start()
    {
        Rebuild();
    }

    protected void Rebuild()
    {
        // store the build level so we can tell in the next refresh whether we need to rebuild the list entirely
        lastBuildLevel = PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel;

        // Clearing first keeps a rebuild after a level change from duplicating entries; the
        // information panel is always the first entry.
        InventoryList.Clear();
        InventoryList.AddLocalizedInformationPanel("ms_info_powerups", "ms_info_powerups_hdr");
        // Sorted by ascending SortOrder; subheader entries sit in the same list, so their
        // SortOrder places them among the powerups they head.
        var data = EnumerableExtensions.Sorted<PowerupDatabase.PowerupData>(ScriptableDatabase<PowerupDatabase>.Instance.Powerups, delegate(PowerupDatabase.PowerupData a, PowerupDatabase.PowerupData b)
        {
            return a.SortOrder.CompareTo(b.SortOrder);
        });

        foreach (var p in data)
        {
            AddPanel(p);
        }

        // The start-floor item appears only once the player level reaches its HideUntilLevel; for
        // example, HideUntilLevel 5 shows it from level 5 on. Its panel carries no PowerupData, so
        // RefreshPanel handles it only as an IAP panel.
        if (PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel >= ScriptableDatabase<IAPDatabase>.Instance.PermanentStartFloor.HideUntilLevel)
        {
            //show the permanent start floor purchase item under the powerups section
            var permanentPanel = InventoryList.AddIAPItem(ScriptableDatabase<IAPDatabase>.Instance.PermanentStartFloor, 
                "ms_button_buy", OnBuyPermanentStartFloor);

            RefreshPanel(permanentPanel);
        }
    }

    protected void OnBuyPermanentStartFloor(ShopItemPanel pPanel)
    {
        // The overlay stays up until the purchase callback runs, and the callback refreshes
        // whether or not pSuccess is true.
        LoadingOverlay.Show("ms_contacting_appstore");
        IAPManager.Instance.PurchaseSpecialUnlock(ScriptableDatabase<IAPDatabase>.Instance.PermanentStartFloor, delegate(bool pSuccess)
        {
            LoadingOverlay.Hide();
            RefreshAllPanels();
        });
    }

    protected void AddPanel(PowerupDatabase.PowerupData pData)
    {
        // Entries above the player's level are skipped entirely, and this check only runs during
        // Rebuild, so RefreshAllPanels must rebuild on a level change for them to appear.
        if (pData.HideUntilLevel > PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel)
        {
            return;
        }

        var lm = LanguageManager.Instance;

        //subheader panel
        if (pData.UpgradeId == Upgrades.SubHeader)
        {
            InventoryList.AddLocalizedInformationPanel(pData.MaxLevelDescriptionStringId, pData.NameStringId);
        }
        //normal powerup
        else
        {
            var panel = InventoryList.AddLevelItem(pData.IconId, lm.GetText(pData.NameStringId), string.Empty);
            // MaxLevel is the count of upgrade levels, so a level equal to UpgradeLevels.Length is
            // the fully upgraded case in RefreshPanel.
            panel.MaxLevel = pData.UpgradeLevels.Length;
            panel.ActionButtonClicked += OnBuyButtonClicked;
            // Extra is how RefreshPanel and OnBuyButtonClicked find the powerup behind a panel.
            panel.Extra = pData;

            RefreshPanel(panel);
        }
    }

    public override void OnSwitchedFrom()
    {
        base.OnSwitchedFrom();

        foreach (var panel in InventoryList.Panels)
        {
            panel.OnHide();
        }
    }

    public override void OnSwitchedTo()
    {
        base.OnSwitchedTo();

        foreach (var panel in InventoryList.Panels)
        {
            panel.OnShow();
        }

        // Refreshes after showing so the panels pick up coin and upgrade changes made while the
        // tab was hidden, rebuilding first if the player level moved.
        RefreshAllPanels();
    }

    protected void RefreshAllPanels()
    {
        // check the player level
        var playerLevel = PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel;
        if (lastBuildLevel != playerLevel)
        {
            Rebuild();
        }

        foreach (var panel in InventoryList.Panels)
        {
            // Panels of other types are left untouched.
            if (panel is ShopItemPanel)
            {
                RefreshPanel(panel as ShopItemPanel);
            }
        }
    }

    /// <summary>
    /// Update the display on the panel
    /// </summary>
    protected void RefreshPanel(ShopItemPanel pPanel)
    {
        // A lowest common level of 0 is what puts already-unlocked, non-tower powerups into the
        // locked state below.
        var myLowestLevel = PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.LowestCommonUpgradeLevel;

        // Resets the icon flags up front, since the same panel is refreshed repeatedly and not
        // every branch below sets them.
        pPanel.IsEquipIconVisible = false;
        pPanel.IsLockVisible = false;

        var showHints = MyStuffMenuState.ActiveParameters != null && MyStuffMenuState.ActiveParameters.ShowPowerupHintHands;

        var d = pPanel.Extra as PowerupDatabase.PowerupData;
        if (d != null)
        {
            var lm = LanguageManager.Instance;
            var upgrades = PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory;
            var level = upgrades.GetLevel(d.UpgradeId);

            // set the level
            pPanel.Level = level;

            // button text depends on whether the powerup is unlocked yet
            if (level == 0)
            {
                pPanel.ActionButtonText = LanguageManager.Instance.GetText("ms_button_unlock");
            }
            else
            {
                pPanel.ActionButtonText = LanguageManager.Instance.GetText("ms_button_upgrade");
            }

            // Levels run from 0 (locked) to UpgradeLevels.Length (maxed). With 3 entries, levels
            // 0, 1 and 2 show the cost and description of entry 0, 1 or 2, and level 3 takes the
            // max-level branch.
            if (level < d.UpgradeLevels.Length)
            {
                pPanel.SetCoinCost(d.GetCoinCostForLevel(level));

                // Unlocking (level 0) and tower upgrades are always allowed, but further upgrades
                // of other powerups are blocked while the lowest common level is 0. For example, a
                // non-tower powerup at level 1 with lowest level 0 shows the lock and a disabled
                // button.
                if(myLowestLevel == 0 && level > 0 && !d.isTowerUpgrade)
                {
                    //show that they can't purchase until the other powerups have been upgraded first
                    pPanel.LockDescription = lm.GetText("ms_upgrademorefirst");
                    pPanel.IsActionButtonEnabled = false;

                    //show the locked icon now
                    pPanel.IsLockVisible = true;

                    pPanel.IsPointingIndicatorEnabled = false;
                }
                else
                {
                    pPanel.Description = lm.GetText(d.UpgradeLevels[level].DescriptionStringId);
                    pPanel.IsActionButtonEnabled = true;

                    //don't show the locked icon because they can unlock this
                    pPanel.IsLockVisible = false;
                    
                    // The hint hand points only at a still-locked powerup the player can already
                    // afford to unlock, and only when the menu was opened with
                    // ShowPowerupHintHands.
                    pPanel.IsPointingIndicatorEnabled = showHints && level == 0 && 
                        PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance >= d.GetCoinCostForLevel(0);
                }
            }
            else // max level
            {
                pPanel.HideCost();
                pPanel.HideActionButton();
                pPanel.Description = lm.GetText(d.MaxLevelDescriptionStringId);
                pPanel.IsPointingIndicatorEnabled = false;
            }
        }

        // IAP panels have no PowerupData, so they skip the block above and only get this refresh.
        if (pPanel.IsIAP)
        {
            Debug.Log("Refreshing IAP panel in powerups tab");
            pPanel.RefreshIAPPanel();

        }
    }

    protected void OnBuyButtonClicked(ShopItemPanel pPanel)
    {
        var d = pPanel.Extra as PowerupDatabase.PowerupData;
        if (d != null)
        {
            var profile = PlayerProfileRegistry.Instance.ActiveProfile;
            var upgrades = profile.UpgradeInventory;
            var level = upgrades.GetLevel(d.UpgradeId);
            var cost = d.GetCoinCostForLevel(level);
            var myLowestLevel = PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.LowestCommonUpgradeLevel;

            //invalid purchase check
            if (myLowestLevel == 0 && level > 0 && !d.isTowerUpgrade)
            {
                ShowBuyFailedEffects(pPanel);
            }
            //valid purchase
            else if (profile.CoinBalance >= cost)
            {
                // charge coins, set level
                profile.TakeCoins(cost);
                // Min caps the stored level at UpgradeLevels.Length, so it never passes the last
                // entry.
                upgrades.SetLevel(d.UpgradeId, Mathf.Min(level + 1, d.UpgradeLevels.Length));
                // Coins are taken and the level is set before the save, so both changes are
                // persisted together.
                PlayerProfileRegistry.Instance.SaveProfiles();

                // show particle effects
                ShowBuySuccessEffects(pPanel);

                // Logs the level held before this purchase together with the coins paid.
                IcyTowerMetrics.LogPowerupPurchase(d.UpgradeId, level, cost);

                // A purchase can change the lowest common level and so unlock other panels; that
                // is why every panel is refreshed, not just this one.
                RefreshAllPanels();

                // if this powerup was just unlocked, show a message telling them it is now active
                if(level == 0)
                {
                    // The text key is built from the upgrade id, so each unlockable powerup needs
                    // a matching ms_justactivatedpowerup_ string.
                    var parameters = MessagePopup.Parameters.MakeMessage(LanguageManager.Instance.GetText("ms_justactivatedpowerup_" + d.UpgradeId),
                                                                         null,
                                                                         null
                                                                        );
                    parameters.IconName = d.IconId;
                    parameters.IconCollection = pPanel.IconObject.collection;
                    Menu.ShowPopup("Message", parameters);

                    pPanel.Close();
                }
            }
            //can't afford it, display IAP hint
            else if (!IAPManager.Instance.ShowBuyCoinsHint(cost, Menu, TabbedContainer))
            {
                ShowBuyFailedEffects(pPanel);
            }
        }
    }
}
