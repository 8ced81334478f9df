/*
 * Builds the shop tab that sells boosters for coins and, when live settings allow it, a starter
 * pack bought through the app store. RebuildPanels clears the foldout list and adds an info panel,
 * the starter pack panel, then one panel per shop booster plus a bundle panel when the booster has
 * a package deal. Each booster panel's Extra holds a PanelExtraData that tells the shared buy
 * handler which booster it is and whether it is the bundle. Switching to the tab rebuilds and
 * refreshes every panel, so owned counts always come from the active profile.
 */
using EVDAFEN;

public class BoostersTabPage : TabPage
{
	public MyStuffFoldoutList InventoryList;
	
	public LoadingOverlayBehaviour LoadingOverlay;
	
	private void Start()
	{
		RebuildPanels();
	}
	
	private void RebuildPanels()
	{
		LanguageManager lm = LanguageManager.Instance;
		
		// The list is in ascending single-item coin cost, so costs 300, 100 and 200 are listed as
		// 100, 200 and 300. Each bundle panel sits right after its booster, whatever the bundle's
		// own price.
		var boosters = ScriptableDatabase<BoosterDatabase>.Instance.Boosters.Sorted((a, b) => a.GetCoinCost().CompareTo(b.GetCoinCost()));
		
		// Clearing first keeps repeated rebuilds (Start, OnSwitchedTo, after a starter pack
		// purchase) from stacking duplicate panels.
		InventoryList.Clear();
		InventoryList.AddLocalizedInformationPanel("ms_info_boosters", "ms_info_boosters_hdr");

		// STARTER PACK
		if (LiveSettingsManager.Instance.StarterPack.IsAvailable)
		{
			// This panel uses the same OnBuyButtonClicked handler as the booster panels, which
			// tells them apart by the type of the panel's Extra.
			var panel = InventoryList.AddIAPItem(ScriptableDatabase<IAPDatabase>.Instance.StarterPack, "ms_button_buy", 
				OnBuyButtonClicked);

			// An owned starter pack stays listed, but its buy button is disabled and the equip
			// icon is shown.
			if (PlayerProfileRegistry.Instance.ActiveProfile.OwnsStarterPack)
			{
				panel.IsActionButtonEnabled = false;
				panel.IsEquipIconVisible = true;
			}
		}
		else
		{
			Debug.Log("Available: " + LiveSettingsManager.Instance.StarterPack.IsAvailable);
			Debug.Log("Owns starter: " + PlayerProfileRegistry.Instance.ActiveProfile.OwnsStarterPack);
		}
		
		foreach (BoosterMetadata booster in boosters)
		{
			// A booster that is not available in the shop gets neither a single-item panel nor a
			// bundle panel.
			if (!booster.AvailableInShop)
				continue;

			
			// SINGLE ITEM

			ShopItemPanel panel1 = InventoryList.AddSubCaptionedItem(
				booster.InventoryIconName,
				lm.GetText(booster.ReadableNameStringId),
				string.Empty,
				lm.GetText(booster.DescriptionStringId));
			
			panel1.SetCoinCost(booster.GetCoinCost());
			panel1.ActionButtonText = lm.GetText("ms_button_buy");
			panel1.ActionButtonClicked += OnBuyButtonClicked;
			panel1.IsEquipIconVisible = false;
			
			// IsPackageDeal is left false, so a purchase from this panel charges GetCoinCost and
			// gives one booster.
			panel1.Extra = new PanelExtraData { Booster = booster };
			
			RefreshPanel(panel1);

			
			// PACKAGE DEAL
			if (booster.PackageDealCount > 0)
			{
				panel1 = InventoryList.AddSubCaptionedItem(
					booster.InventoryIconName,
					lm.GetText(booster.PackageDealReadableNameStringId),
					string.Empty,
					lm.GetText(booster.PackageDealDescriptionStringId));
			
				panel1.SetCoinCost(booster.PackageDealCoinCost);
				// The overlay shows the bundle size, so a PackageDealCount of 5 reads "5X".
				panel1.IconOverlayText = booster.PackageDealCount + "X";
				panel1.ActionButtonText = lm.GetText("ms_button_buy");
				panel1.ActionButtonClicked += OnBuyButtonClicked;
				panel1.IsEquipIconVisible = false;
			
				// With IsPackageDeal set, the purchase charges PackageDealCoinCost and gives
				// PackageDealCount boosters.
				panel1.Extra = new PanelExtraData { Booster = booster, IsPackageDeal = true };
			
				RefreshPanel(panel1);
			}
		}
	}
	
	// Buy button was clicked
	protected void OnBuyButtonClicked(ShopItemPanel pPanel)
	{
		{
			// A panel whose Extra is not PanelExtraData skips this block and is handled by the
			// starter pack block below.
			var extra = pPanel.Extra as PanelExtraData;
		
			if (extra != null)
			{
				BoosterMetadata booster        = extra.Booster;
				PlayerProfile   activeProfile  = PlayerProfileRegistry.Instance.ActiveProfile;
				
				// For example, with a GetCoinCost of 100, a PackageDealCoinCost of 400 and a
				// PackageDealCount of 5, the single panel charges 100 for one booster and the
				// bundle charges 400 for five. If the balance is short, the coin hint is tried
				// first, and the failure effects play only when ShowBuyCoinsHint returns false.
				int             cost           = extra.IsPackageDeal ? booster.PackageDealCoinCost : booster.GetCoinCost();

				// We have enough money
				if (activeProfile.CoinBalance >= cost)
				{
					// Take money
					activeProfile.TakeCoins(cost);
				
					// Give booster(s)
					activeProfile.BoosterInventory.GiveBoosters(booster.Id, extra.IsPackageDeal ? booster.PackageDealCount : 1);
				
					// Save
					PlayerProfileRegistry.Instance.SaveProfiles();
				
					// Effects
					ShowBuySuccessEffects(pPanel);

					// Metrics
					IcyTowerMetrics.LogBoosterPurchase(booster.Id, cost);
				
					// Update the foldout list's panels
					foreach (var panel in InventoryList.Panels)
					{
						// Every shop panel is refreshed, so both the single and the bundle panel
						// of the bought booster show the new count.
						if (panel is ShopItemPanel)
						{
							RefreshPanel((ShopItemPanel)panel);
						}
					}
				}
				// Pop a coin buying hint
				else if (!IAPManager.Instance.ShowBuyCoinsHint(cost, Menu, TabbedContainer))
				{
					// Feedback
					ShowBuyFailedEffects(pPanel);
				}
			}
		}
		
		{
			// Only starter pack panels get here. Once the profile owns the pack, clicks start no
			// purchase.
			var extra = pPanel.Extra as IAPDatabase.SpecialUnlock;
		
			if (extra != null && !PlayerProfileRegistry.Instance.ActiveProfile.OwnsStarterPack)
			{
				// The overlay stays up until the purchase callback runs and is hidden on success
				// and on failure alike.
				LoadingOverlay.Show("ms_contacting_appstore");
			
				IAPManager.Instance.PurchaseSpecialUnlock(extra, success =>
				{
					LoadingOverlay.Hide();
				
					if (success)
					{
						ShowBuySuccessEffects(pPanel);
					
						pPanel.HideActionButton();
						pPanel.HideCost();

						// Rebuild panels
						RebuildPanels();
						// The rebuild reads ownership again, so the new starter pack panel comes
						// up with its button disabled. The refresh then updates the counts and the
						// IAP panels.
						RefreshAllPanels();
					}
				});
			}
		}
	}

	public override void OnSwitchedFrom()
	{
		// Every current panel gets OnHide when the tab is left.
		base.OnSwitchedFrom();
		
		foreach (var panel in InventoryList.Panels)
		{
			panel.OnHide();
		}
	}
	
	public override void OnSwitchedTo()
	{
		base.OnSwitchedTo();
		
		// Rebuilding before OnShow makes sure the freshly created panels are the ones that receive
		// it.
		RebuildPanels();
		
		foreach (var panel in InventoryList.Panels)
		{
			panel.OnShow();
		}
		
		RefreshAllPanels();
	}
	
	protected void RefreshAllPanels()
	{
		foreach (var panel in InventoryList.Panels)
		{
			var shopPanel = panel as ShopItemPanel;
					
			if (shopPanel != null)
			{
				RefreshPanel(shopPanel);

				// Unlike the loop in the purchase handler, this refresh also updates IAP panels.
				if (shopPanel.IsIAP)
				{
					shopPanel.RefreshIAPPanel();
				}
			}
		}
	}
	
	protected void RefreshPanel(ShopItemPanel pPanel)
	{
		// The lock is hidden on every shop panel, including the starter pack panel.
		pPanel.IsLockVisible = false;
		
		PanelExtraData extra = pPanel.Extra as PanelExtraData;
		
		if (extra != null)
		{
			BoosterMetadata booster = extra.Booster;
			// The "ms_youhave" text is formatted with the profile's current count for this
			// booster's Id.
			pPanel.SubCaption = EVDAFEN.LanguageManager.Instance.GetText("ms_youhave", new object[] { PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GetCount(booster.Id) });
		}
	}
	
	/// <summary>
	/// Extra data attached to each booster panel, read by RefreshPanel and OnBuyButtonClicked.
	/// </summary>
	protected class PanelExtraData
	{
		public BoosterMetadata Booster;
		public bool IsPackageDeal;
	}
}
