/*
 * Drives the program from its "StartScreen" level through game time and checks the daily reward,
 * the persisted settings, the language, the credits, the stats page and the idle-notification
 * reward. Start registers the levels, loads the start screen and runs five seconds so the first
 * menu state is reached. StartAgain fakes the gap between launches: it pushes the saved profile's
 * last-played time back, saves it, then restarts and starts again, so the next launch reads the
 * shifted timestamp. Press and Collect send a message to a named object, then run two seconds so
 * the resulting state switch or payout finishes before the assertions.
 */
using System;
using System.IO;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	/// <summary>
	/// Daily reward, settings, credits, stats and notification rewards, through the "Game" level.
	/// </summary>
	public class DailyTests : World
	{
		// A run of the program up to its first menu state.
		private void Start()
		{
			UnityPlayer.Levels.RegisterAll();
			Host.LoadLevel("StartScreen");
			Host.Run(5f);
		}

		// Another run of the program, as if the last one had been pDaysAgo days ago.
		private void StartAgain(int pDaysAgo = 0, int pHoursAgo = 0)
		{
			// The whole current profile is serialized so only its lastPlayed field changes. The
			// other progress, such as ConsecutiveDaysPlayed and the coin balance, carries into the
			// next launch.
			JValue saved = Profile.Serialize();
			// Now minus the gap, as Unix seconds cast to int. For example, StartAgain(1) stamps
			// the same time yesterday, and StartAgain(0, 25) stamps 25 hours ago.
			saved["lastPlayed"] = (int)DateTime.Now.AddDays(-pDaysAgo).AddHours(-pHoursAgo).ToUnixTime();
			uFuga.Storage.persistent.Set("profile", saved.Encode());
			// Saved explicitly so that the profile Restart reloads is this rewritten one and not
			// the live profile.
			uFuga.Storage.persistent.Save();
			Restart();
			Start();
		}

		private static void Press(string pObject, string pMethod)
		{
			GameObject.Find(pObject).SendMessage(pMethod);
			Host.Run(2f);
		}

		private static string SpriteName(tk2dBaseSprite pSprite)
		{
			// The sprite's name is looked up by its id in the collection's name table. This lets
			// tests compare readable names rather than ids.
			return pSprite.collection.spriteNames[pSprite.spriteId];
		}

		// The coins that collecting today's daily reward gives.
		private static int Collect()
		{
			int coins = Profile.CoinBalance;
			Press("DailyRewardToday", "OnCollect");
			// The balance difference around pressing OnCollect. It is 0 when that press pays
			// nothing, as on a second collect the same day.
			return Profile.CoinBalance - coins;
		}

		[Fact]
		public void TheDailyRewardIsGivenOnceADayAndGrowsWithConsecutiveDays()
		{
			// On a first launch there is no earlier day to reward, so the program lands on Start.
			Start();
			Assert.Equal("Start", ActiveState);

			// Launching one day after the last play opens DailyReward and counts a second
			// consecutive day.
			StartAgain(1);
			Assert.Equal("DailyReward", ActiveState);
			Assert.Equal(2, Profile.ConsecutiveDaysPlayed);
			int secondDay = Collect();
			Assert.True(secondDay > 0);
			Assert.Equal("Start", ActiveState);

			// the same day again: nothing more
			int coins = Profile.CoinBalance;
			// A relaunch with no gap keeps Start and pays nothing. Opening DailyReward by hand
			// then collects 0, and the back key returns to Start.
			StartAgain();
			Assert.Equal("Start", ActiveState);
			Assert.Equal(coins, Profile.CoinBalance);
			Menus.SwitchToState("DailyReward");
			Host.Run(2f);
			Assert.Equal(0, Collect());
			Host.PressBack();
			Host.Run(2f);
			Assert.Equal(coins, Profile.CoinBalance);
			Assert.Equal("Start", ActiveState);

			StartAgain(1);
			Assert.Equal(3, Profile.ConsecutiveDaysPlayed);
			// A third consecutive day pays more than the second did.
			Assert.True(Collect() > secondDay);

			// a day missed starts the run again
			StartAgain(2);
			Assert.Equal(1, Profile.ConsecutiveDaysPlayed);
			Assert.InRange(Collect(), 1, secondDay - 1);
		}

		[Fact]
		public void TheSoundToggleSwitchesTheButtonSpriteAndStaysAfterARestart()
		{
			Start();
			Press("Start", "OnSettingsButton");
			Assert.Equal("Settings", ActiveState);
			SettingsMenuState settings = (SettingsMenuState)Menus.ActiveState;
			// Before the toggle, the button shows the "on" sprite. After OnSoundButton, effects
			// are muted and the sprite becomes "off".
			Assert.Equal("os_mutesound_on", SpriteName(settings.SoundToggleButton.GetComponent<tk2dSprite>()));
			Press("Settings", "OnSoundButton");
			Assert.True(Audio.IsSoundEffectsMuted);
			Assert.Equal("os_mutesound_off", SpriteName(settings.SoundToggleButton.GetComponent<tk2dSprite>()));

			// A restart with no faked gap; the mute flag and the sprite must come back from
			// storage.
			Restart();
			Start();
			Assert.True(Audio.IsSoundEffectsMuted);
			Press("Start", "OnSettingsButton");
			settings = (SettingsMenuState)Menus.ActiveState;
			Assert.Equal("os_mutesound_off", SpriteName(settings.SoundToggleButton.GetComponent<tk2dSprite>()));
		}

		[Fact]
		public void TiltOrTouchReachesThePlayersController()
		{
			Start();
			Press("Start", "OnSettingsButton");
			PlayerController controller = ((SettingsMenuState)Menus.ActiveState).GameContext.Player.Controller;
			// tilted left, a finger on the right half
			Host.SetAcceleration(new Vector3(-0.5f, 0f, 0f));
			Host.SetTouches(new Touch(0, TouchPhase.Began, new Vector2(Screen.width * 0.9f, 100f)));
			Press("Settings", "OnClickTouch");
			// In touch mode, a right-half touch gives TiltInput 1. Switching also sets
			// SwitchedControls. Back in tilt mode, the input is the raw -0.5, compared to three
			// decimals.
			Assert.Equal(1f, controller.TiltInput);
			Assert.True(Profile.SwitchedControls);
			Press("Settings", "OnClickTilt");
			Assert.Equal(-0.5f, controller.TiltInput, 3);
			// Touch mode is chosen last, so it is the mode that must persist across the restart.
			Press("Settings", "OnClickTouch");

			Restart();
			Start();
			Assert.True(Profile.UseTouchControl);
			Press("Start", "OnSettingsButton");
			Assert.True(((SettingsMenuState)Menus.ActiveState).GameContext.Player.Controller.UseTouchInput);
		}

		[Fact]
		public void TheChosenLanguageIsThePrimaryOneAfterARestart()
		{
			Start();
			// 1234 coins give a four-digit balance, so the German digit grouping "1.234" shows on
			// the start menu.
			Profile.GiveCoins(1234);
			Press("Start", "OnSettingsButton");
			Press("Settings", "OnLanguageButton_DE");

			Restart();
			Start();
			Assert.Equal("de", LanguageManager.Instance.PrimaryLanguageId);
			// the start menu and the texts write numbers the German way, and the shop's texts are German
			Assert.Equal("1.234", ((StartMenuState)Menus.ActiveState).TextCoins.text);
			Assert.Equal("25.000 Münzen", LanguageManager.Instance.GetText("ms_coinpack_subcaption", 25000));
			Press("Start", "OnMyStuffButton");
			// The shop panel is found by its German name, and its action text is also German.
			Assert.Equal("Freischalten", GameObject.Find("Panel_Münzmagnet").GetComponent<ShopItemPanel>().ActionText.text);
		}

		[Fact]
		public void TheCreditsAreShownAndRecorded()
		{
			Start();
			DateTime before = DateTime.Now;
			Press("Start", "OnSettingsButton");
			Press("Settings", "OnCreditsButton");
			Assert.Equal("Credits", ActiveState);
			// Opening Credits records the time it was seen. The credits text must equal
			// Branding/Credits.txt under the host's resources path.
			Assert.True(Profile.LastTimeSeenCreditsScreen >= before);
			string credits = File.ReadAllText(Path.Combine(Host.ResourcesPath, "Branding", "Credits.txt"));
			Assert.Equal(credits, ((CreditsMenuState)Menus.ActiveState).CreditsText.text);

			Host.PressBack();
			Host.Run(2f);
			Assert.Equal("Settings", ActiveState);
			Restart();
			// After a restart, the stored time is only checked to be within five minutes before
			// the test began.
			Assert.True(Profile.LastTimeSeenCreditsScreen > before.AddMinutes(-5));
		}

		[Fact]
		public void TheStatsColumnsShowTheProfilesNumbers()
		{
			Start();
			Profile.Stats.TimesJumped = 12345;
			Profile.Stats.SessionsStarted = 4;
			Profile.GiveCoins(200);
			Press("Start", "OnStatsButton");
			Assert.Equal("Stats", ActiveState);
			StatsMenuState stats = (StatsMenuState)Menus.ActiveState;
			// Labels and values are parallel line lists, so each value is found at the row index
			// of its label.
			string[] left = stats.LeftText.text.Split('\n');
			string[] right = stats.RightText.text.Split('\n');
			Assert.Equal(left.Length, right.Length);
			Assert.Equal("12,345", right[Array.IndexOf(left, "Jumps")]);
			Assert.Equal("200", right[Array.IndexOf(left, "Coins collected")]);
			// 200 coins over 4 sessions started gives "50.0" coins per game.
			Assert.Equal("50.0", right[Array.IndexOf(left, "Coins per game")]);
		}

		[Fact]
		public void ANotificationTiersCoinsAreGivenOnceAfterEnoughIdleTime()
		{
			Start();
			int coins = Profile.CoinBalance;
			// Two idle hours pay nothing.
			StartAgain(0, 2);
			Assert.Equal(coins, Profile.CoinBalance);

			// Twenty-five idle hours pay a reward and count one cashed notification reward.
			StartAgain(0, 25);
			int reward = Profile.CoinBalance - coins;
			Assert.True(reward > 0);
			Assert.Equal(1, Profile.LocalNotificationRewardsCashed);

			// Another two-hour gap after that leaves the balance at the earlier total plus the one
			// reward.
			StartAgain(0, 2);
			Assert.Equal(coins + reward, Profile.CoinBalance);
		}
	}
}
