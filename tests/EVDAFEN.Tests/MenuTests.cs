/*
 * Tests for the menu state machine, booster select, pause and the tutorial, all driven through the
 * program's real levels. StartProgram loads the start screen and asserts the Start state. Passing
 * true marks one session already started, so Play skips the tutorial. Press asserts its target
 * exists, sends the message ("Press" by default) and runs one second. StateObject finds a state
 * among the menu root's direct children by name, whether active or not.
 */
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	/// <summary>
	/// The menu machinery, booster select, pause and the tutorial, through the program's levels.
	/// </summary>
	public class MenuTests : World
	{
		// The program run to its start menu; pPlayedBefore: a profile that has played a round (no tutorial).
		private static void StartProgram(bool pPlayedBefore)
		{
			UnityPlayer.Levels.RegisterAll();
			Host.LoadLevel("StartScreen");
			Host.Run(3f);
			Assert.Equal("Start", ActiveState);
			if (pPlayedBefore)
			{
				// SessionsStarted is set after the start menu is reached. The Play button then
				// sees a played profile and goes to BoosterSelect instead of Tutorial.
				Profile.Stats.SessionsStarted = 1;
			}
		}

		private static void Press(string pObject, string pMethod = "Press")
		{
			GameObject target = GameObject.Find(pObject);
			Assert.NotNull(target);
			target.SendMessage(pMethod);
			Host.Run(1f);
		}

		private static GameObject StateObject(string pName)
		{
			// Only direct children of the menu root are searched, by exact name. The result is
			// null when there is no match.
			foreach (Transform state in Menus.transform)
			{
				if (state.name == pName)
				{
					return state.gameObject;
				}
			}
			return null;
		}

		[Fact]
		public void AStateSwitchLeavesTheOldStateBeforeTheNewOneEnters()
		{
			StartProgram(false);
			GameObject start = StateObject("Start");
			GameObject settings = StateObject("Settings");
			// The logo takes a while to tween out.
			start.GetComponent<StartMenuState>().Logo.OutState.TransitionTime = 0.5f;

			start.SendMessage("OnSettingsButton");
			// At 0.2 seconds the 0.5-second tween is still running: the old state is still active
			// and the new one is not.
			Host.Run(0.2f);
			Assert.True(Menus.IsSwitchingStates);
			Assert.True(start.activeSelf);
			Assert.False(settings.activeSelf);

			// At 0.7 seconds in total, the old state is inactive, Settings is active and the
			// switch has ended.
			Host.Run(0.5f);
			Assert.False(start.activeSelf);
			Assert.True(settings.activeSelf);
			Assert.Equal("Settings", ActiveState);
			Assert.False(Menus.IsSwitchingStates);
		}

		[Fact]
		public void TheBackKeyReachesThePopupBeforeTheState()
		{
			StartProgram(true);
			Press("PlayButton");
			Assert.Equal("BoosterSelect", ActiveState);

			// Without coins a priced booster is refused with the buy-coins hint.
			Press("BoosterKickback");
			Press("PlayButton");
			Assert.Equal("Message", Menus.ActivePopup.name);
			Assert.Equal("BoosterSelect", ActiveState);
			Assert.Equal(0, Profile.CoinBalance);

			// The first back press closes the popup only; the second leaves BoosterSelect for
			// Start.
			Host.PressBack();
			Host.Run(1f);
			Assert.Null(Menus.ActivePopup);
			Assert.Equal("BoosterSelect", ActiveState);

			Host.PressBack();
			Host.Run(1f);
			Assert.Equal("Start", ActiveState);
		}

		[Fact]
		public void BoosterSelectTakesCoinsForAPricedBoosterAndStockForAStockedOne()
		{
			StartProgram(true);
			Profile.GiveCoins(1000);
			// Kickback is paid in coins, DoubleCoins is drawn from the stock of 2, and Shortcut50
			// is free.
			Profile.BoosterInventory.GiveBoosters("DoubleCoins", 2);
			Press("PlayButton");
			Press("BoosterKickback");
			Press("BoosterDoubleCoins");
			Press("BoosterShortcut50");
			Press("PlayButton");

			Assert.Equal("Game", ActiveState);
			// 1000 - 700 = 300 coins spent. The DoubleCoins stock drops to 1, and all three
			// boosters reach the round's parameters.
			Assert.Equal(700, Profile.CoinBalance);
			Assert.Equal(1, Profile.BoosterInventory.GetCount("DoubleCoins"));
			Assert.True(Context.CurrentGameParameters.HasEnabledBooster("Kickback"));
			Assert.True(Context.CurrentGameParameters.HasEnabledBooster("DoubleCoins"));
			Assert.True(Context.CurrentGameParameters.IsBoosterFree("Shortcut50"));

			Restart();
			Assert.Equal(700, Profile.CoinBalance);
		}

		[Fact]
		public void TheBackKeyPausesARoundAndResumeContinuesIt()
		{
			StartProgram(true);
			Press("PlayButton");
			Press("PlayButton");
			// Five seconds of play let the death line start rising.
			Host.Run(5f);
			Assert.True(Context.RisingDeathLine.IsRising);

			Host.PressBack();
			Host.Run(0.5f);
			Assert.Equal("Screenshot", ActiveState);
			Assert.True(Context.IsPaused);
			// While paused in the Screenshot state, the line's height does not change over two
			// seconds.
			float height = Context.RisingDeathLine.Height;
			Host.Run(2f);
			Assert.Equal(height, Context.RisingDeathLine.Height);

			Press("ResumeButton");
			Assert.Equal("Game", ActiveState);
			Assert.False(Context.IsPaused);
			Host.Run(2f);
			// After Resume, the line rises above the height it had when paused.
			Assert.True(Context.RisingDeathLine.Height > height);
		}

		[Fact]
		public void TheTutorialReachesTheRound()
		{
			// A profile with no session goes from Play to Tutorial, with the tutorial tower layout
			// and frozen controls.
			StartProgram(false);
			Press("PlayButton");
			Assert.Equal("Tutorial", ActiveState);
			Assert.IsType<TutorialTowerLayout>(Context.TowerLayout);
			Assert.True(Context.Player.Controller.IsControlFrozen);

			Press("NextButton");
			Press("NextButton");
			Press("PlayButton");
			Assert.Equal("Game", ActiveState);
			// Reaching the round counts the first session. Controls are unfrozen after five more
			// seconds.
			Assert.Equal(1, Profile.Stats.SessionsStarted);
			Host.Run(5f);
			Assert.False(Context.Player.Controller.IsControlFrozen);
		}
	}
}
