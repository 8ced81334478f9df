/*
 * Drives the shop menu ("MyStuff") and the stats menu through the simulated host. Each test starts
 * the program to its menu, acts by sending "Press" messages to named panel objects and running
 * frames, then checks the player profile and which panels exist. Persistence is checked by calling
 * Restart, which resets the engine and game statics but keeps the data folder, and then reading
 * the profile again. The helpers share the _menus field, which only StartProgram fills, so a test
 * must start the program before it touches _menus.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	public class ShopTests : World
	{
		/// <summary>
		/// Tab indices in the tab strip's order; the coins-hint test compares CoinsTab with
		/// TabStrip.ActiveTabIndex.
		/// </summary>
		private const int PowerupsTab = 0, BoostersTab = 1, ClothesTab = 2, CoinsTab = 3;

		/// <summary>
		/// Found by StartProgram once the start level has run; null before that.
		/// </summary>
		private MenuStateCollection _menus;

		// The program started to its menu, the player given pCoins, then "MyStuff" entered on tab pTab.
		private void OpenShop(int pCoins, int pTab)
		{
			StartProgram();
			Profile.GiveBonusCoins(pCoins);
			_menus.SwitchToState("MyStuff", new MyStuffMenuState.Parameters { StartingTab = pTab });
			// One second of frames lets the state switch finish before the active state is
			// checked.
			Host.Run(1f);
			Assert.Equal("MyStuff", _menus.ActiveState.name);
		}

		private void StartProgram()
		{
			UnityPlayer.Levels.RegisterAll();
			Host.LoadLevel("StartScreen");
			Host.Run(3f);
			_menus = GameObject.Find("MenuStateCollection").GetComponent<MenuStateCollection>();
		}

		// Taps the action button of the panel with that caption.
		private static ShopItemPanel Press(string pCaption)
		{
			GameObject panel = GameObject.Find("Panel_" + pCaption);
			Assert.NotNull(panel);
			panel.SendMessage("Press");
			// Half a second of frames lets the panel update its texts before the caller reads
			// them.
			Host.Run(0.5f);
			return panel.GetComponent<ShopItemPanel>();
		}

		[Fact]
		public void BuyingABoosterTakesItsCoinsAndIsSaved()
		{
			OpenShop(1500, BoostersTab);
			ShopItemPanel panel = Press("Second chance");

			Assert.Equal(1200, Profile.CoinBalance);
			Assert.Equal("You have 1", panel.SubCaptionText.text);
			// The single booster cost 300 (1500 - 300 = 1200); the five-pack then takes the
			// remaining 1200, leaving 0 coins and 1 + 5 = 6 Kickback.
			Press("Second chance x5");
			Assert.Equal(6, Profile.BoosterInventory.GetCount("Kickback"));
			Assert.Null(_menus.ActivePopup);

			// Restart keeps the data folder, so these values can only come from the saved profile.
			Restart();
			Assert.Equal(6, Profile.BoosterInventory.GetCount("Kickback"));
			Assert.Equal(0, Profile.CoinBalance);
		}

		[Fact]
		public void WithoutTheCoinsNothingIsBoughtAndTheHintOffersTheCoinsTab()
		{
			OpenShop(100, BoostersTab);
			Press("Double coins");

			Assert.Equal(100, Profile.CoinBalance);
			Assert.Equal(0, Profile.BoosterInventory.GetCount("DoubleCoins"));
			Assert.Equal("Message", _menus.ActivePopup.name);

			// The popup hands its pressed button to the hint: 1 ("yes") opens the coins tab.
			Host.Run(5f);
			_menus.ActivePopup.SendMessage("Button1Clicked");
			Host.Run(1f);
			Assert.Null(_menus.ActivePopup);
			TabbedContainer container = _menus.ActiveState.GetComponent<MyStuffMenuState>().TabbedContainer;
			Assert.Equal(CoinsTab, container.TabStrip.ActiveTabIndex);
			// Only the coins tab's panels are in the scene: the pack panel exists and the booster
			// panel is gone.
			Assert.NotNull(GameObject.Find("Panel_5,000 coins"));
			Assert.Null(GameObject.Find("Panel_Double coins"));
		}

		[Fact]
		public void ClothesAndHatsAreBoughtOnceAndEquipped()
		{
			OpenShop(600, ClothesTab);
			ShopItemPanel blue = Press("Blue shirt");
			// The blue shirt costs 200 (600 - 200 = 400) and is equipped as soon as it is bought.
			Assert.Equal(400, Profile.CoinBalance);
			Assert.True(Profile.ClothingInventory.HasShirtColor(1));
			Assert.Equal(1, Profile.EquippedShirtColorIndex);
			Assert.Equal("Equipped", blue.SubCaptionText.text);

			// Red, colour index 0, is already owned, so pressing it equips it without charging and
			// blue's button goes back to "Equip".
			Press("Red shirt");
			Assert.Equal(0, Profile.EquippedShirtColorIndex);
			Assert.Equal(400, Profile.CoinBalance);
			Assert.Equal("Equip", blue.ActionText.text);

			Press("Cap");
			// The cap costs 300: 400 - 300 = 100.
			Assert.Equal(100, Profile.CoinBalance);
			Assert.Equal("Cap", Profile.EquippedHat);

			// Green is locked below level 3: no purchase, no hint.
			Press("Green shirt");
			Assert.False(Profile.ClothingInventory.HasShirtColor(2));
			Assert.Null(_menus.ActivePopup);

			Restart();
			Assert.Equal("Cap", Profile.EquippedHat);
			Assert.True(Profile.ClothingInventory.HasShirtColor(1));
			Assert.Equal(0, Profile.EquippedShirtColorIndex);
			Assert.Equal(100, Profile.CoinBalance);
		}

		[Fact]
		public void ClothesNotInTheShopAreNotListed()
		{
			// Shirt index 1, whose panel is "Blue shirt", is taken out of the shop before the menu
			// builds its panels.
			ScriptableDatabase<ClothesDatabase>.Instance.AllShirts[1].AvailableInShop = false;
			OpenShop(0, ClothesTab);

			Assert.NotNull(GameObject.Find("Panel_Red shirt"));
			Assert.Null(GameObject.Find("Panel_Blue shirt"));
		}

		[Fact]
		public void TheTabLeftFoldsItsOpenPanel()
		{
			OpenShop(0, ClothesTab);
			ShopItemPanel blue = GameObject.Find("Panel_Blue shirt").GetComponent<ShopItemPanel>();
			// Open unfolds the details directly, without pressing, so nothing is bought.
			blue.Open();
			Assert.True(blue.Details.activeSelf);

			// Pressing another tab must fold the open panel's details.
			GameObject.Find("Tab_Boosters").SendMessage("Press");
			Host.Run(0.5f);
			Assert.False(blue.Details.activeSelf);
		}

		[Fact]
		public void PowerupLevelsAreBoughtInTurnAndSaved()
		{
			OpenShop(1500, PowerupsTab);
			ShopItemPanel magnet = Press("Coin magnet");
			Assert.Equal(1, Profile.UpgradeInventory.GetLevel(Upgrades.Magnet));
			// One magnet level costs 300 and the first purchase shows a message popup, which is
			// hidden before the next press.
			Assert.Equal(1200, Profile.CoinBalance);
			Assert.Equal("1/3", magnet.LevelText.text);
			Assert.Equal("Message", _menus.ActivePopup.name);
			_menus.HidePopup();
			Host.Run(1f);

			// The next magnet level waits until every powerup is unlocked.
			Press("Coin magnet");
			Assert.Equal(1, Profile.UpgradeInventory.GetLevel(Upgrades.Magnet));
			Assert.Equal(1200, Profile.CoinBalance);

			Restart();
			Assert.Equal(1, Profile.UpgradeInventory.GetLevel(Upgrades.Magnet));
		}

		[Fact]
		public void CoinPacksAndUnlocksAreNotGrantedWhenTheStoreSaysNotPaid()
		{
			OpenShop(0, CoinsTab);
			Press("5,000 coins");
			Press("Coin doubler");

			// With the store reporting no payment, neither the 5,000 coins nor the unlock is
			// granted and the doubler still offers "Buy".
			Assert.Equal(0, Profile.CoinBalance);
			Assert.False(Profile.OwnsPermanentDoubleCoinUnlock);
			Assert.Equal("Buy", GameObject.Find("Panel_Coin doubler").GetComponent<ShopItemPanel>().ActionText.text);
		}

		[Fact]
		public void TheFreeCoinsHintOpensTheOfferWallAndLikingGivesCoinsOnce()
		{
			StartProgram();
			// Level and live version are set before the state switch, so the menu opens with them
			// in place.
			Profile.PlayerLevel = 2;
			LiveSettingsManager.Instance.LatestLiveVersion = BuildVersion.Version;
			_menus.SwitchToState("MyStuff", new MyStuffMenuState.Parameters { StartingTab = CoinsTab, ShowFreeCoinsHint = true });
			Host.Run(1f);

			ShopItemPanel offerWall = GameObject.Find("Panel_Free coins").GetComponent<ShopItemPanel>();
			Assert.True(offerWall.DescriptionText.gameObject.activeInHierarchy);
			Assert.Equal("Get", offerWall.ActionText.text);

			Press("Like us");
			Host.Run(1f);
			// Liking grants 100 coins once: the "Like us" panel is removed afterwards, so it
			// cannot be pressed again.
			Assert.Equal(100, Profile.CoinBalance);
			Assert.True(Profile.HasLikedFacebook);
			Assert.Equal("Message", _menus.ActivePopup.name);
			Assert.Null(GameObject.Find("Panel_Like us"));
		}

		[Fact]
		public void RedeemedOfferCoinsReachTheProfile()
		{
			StartProgram();
			// RedeemCurrency is non-public, so it is invoked by reflection on the manager's
			// instance with a currency name and an amount.
			typeof(OfferWallManager).GetMethod("RedeemCurrency", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(OfferWallManager.Instance, new object[] { "coins", 250 });

			// After the restart, the 250 coins and the redeemed count show they were saved, not
			// only held in memory.
			Restart();
			Assert.Equal(250, Profile.CoinBalance);
			Assert.Equal(1, Profile.OffersRedeemed);
		}

		// A finger put down at screen height pFrom, then at pTo (as the host's touch commands do) and lifted.
		private static void Drag(float pFrom, float pTo)
		{
			// Each touch state is held for one 1/60 s step, so the container sees the press, the
			// move and the lift in separate frames.
			Host.SetTouches(new Touch(0, TouchPhase.Began, new Vector2(320f, pFrom)));
			Host.Step(1f / 60f);
			Host.SetTouches(new Touch(0, TouchPhase.Began, new Vector2(320f, pTo)));
			Host.Step(1f / 60f);
			Host.SetTouches(new Touch(0, TouchPhase.Ended, new Vector2(320f, pTo)));
			Host.Step(1f / 60f);
		}

		[Fact]
		public void TheStatsColumnsFollowTheFingerNoFurtherThanTheirLength()
		{
			StartProgram();
			_menus.SwitchToState("Stats");
			Host.Run(1f);
			DraggableContainer columns = _menus.ActiveState.GetComponent<StatsMenuState>().DraggableContainer;
			float rest = columns.transform.localPosition.y;
			// A negative MaximumOffset means the allowed positions run from rest + MaximumOffset
			// up to rest.
			Assert.True(columns.MaximumOffset < 0f);

			Drag(400f, 390f);
			// The expected move is the world-space distance between the two screen heights, so the
			// 10-pixel drag moves the columns by exactly that converted amount.
			float step = columns.ViewCamera.ScreenToWorldPoint(new Vector3(0f, 390f, 0f)).y - columns.ViewCamera.ScreenToWorldPoint(new Vector3(0f, 400f, 0f)).y;
			Assert.Equal(rest + step, columns.transform.localPosition.y, 3);
			// The 900-pixel drag down overshoots and is clamped at rest + MaximumOffset; the drag
			// back up is clamped at rest.
			Drag(900f, 0f);
			Assert.Equal(rest + columns.MaximumOffset, columns.transform.localPosition.y, 3);
			Drag(0f, 900f);
			Assert.Equal(rest, columns.transform.localPosition.y, 3);
		}
	}
}
