/*
 * Checks start-up through the simulated host. The first start reaches the Start menu and saves a
 * profile. A start on a later day goes to the daily reward. A loading screen shown and hidden in
 * one frame never becomes visible.
 */
using System;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	public class StartTests : World
	{
		// Starts as the program does (levels from "StartScreen" on, 3 s of frames); the menu state reached.
		private static string StartProgram()
		{
			UnityPlayer.Levels.RegisterAll();
			Host.LoadLevel("StartScreen");
			Host.Run(3f);
			GameObject menus = GameObject.Find("MenuStateCollection");
			Assert.NotNull(menus);
			MenuState state = menus.GetComponent<MenuStateCollection>().ActiveState;
			// Returns null when no state is active, so callers can compare the result with a state
			// name.
			return state != null ? state.name : null;
		}

		[Fact]
		public void TheFirstStartReachesTheStartMenuWithANewProfileSaved()
		{
			Assert.Equal("Start", StartProgram());
			Assert.Null(GameObject.Find("StartScreen"));

			Restart();
			Assert.True(uFuga.Storage.persistent.Has("profile"));
		}

		[Fact]
		public void TheDailyRewardComesOnTheFirstStartOfALaterDayOnly()
		{
			StartProgram();
			Restart();
			// A second start on the same day still reaches Start, with no reward.
			Assert.Equal("Start", StartProgram());

			JValue saved = PlayerProfileRegistry.Instance.ActiveProfile.Serialize();
			// lastPlayed is set one day back in Unix seconds and saved, so the next start looks
			// like a later day.
			saved["lastPlayed"] = (int)DateTime.Now.AddDays(-1).ToUnixTime();
			uFuga.Storage.persistent.Set("profile", saved.Encode());
			uFuga.Storage.persistent.Save();
			Restart();
			Assert.Equal("DailyReward", StartProgram());
		}

		[Fact]
		public void ALoadingScreenHiddenRightAfterShowingStaysHidden()
		{
			UnityPlayer.Levels.RegisterAll();
			int shown = 0;
			LoadingScreen.Instance.BecameVisible += () => shown++;
			LoadingScreen.Instance.Show();
			LoadingScreen.Instance.Hide();
			Host.Run(2f);

			Assert.Equal(0, shown);
			Assert.Null(GameObject.Find("LoadingScreenContent"));
		}
	}
}
