/*
 * Unit tests for the framework services. PersistentStorage keeps "sum|value" strings in
 * PlayerPrefs and drops values whose sum fails. LanguageManager looks up keys, falls back to
 * English and formats with each language's separators. AchievementManager reports completions once
 * and persists progress. Leaderboard keeps its entries sorted and capped. The service managers
 * defer metrics, space out featured offers and map popup buttons to indexes. Most classes derive
 * from World and use Restart to check what survives a relaunch. LeaderboardTests needs no host and
 * derives from nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	public class PersistentStorageTests : World
	{
		[Fact]
		public void SavedValuesSurviveARestart()
		{
			// Both instances use the name "test", so the reloaded instance reads what the first
			// one saved.
			PersistentStorage storage = new PersistentStorage("test", true);
			storage.Set("score", 100);
			storage.Set("name", "a|b");
			storage.Save();

			Restart();
			PersistentStorage reloaded = new PersistentStorage("test", true);
			Assert.Equal(100, reloaded.GetInt("score"));
			Assert.Equal("a|b", reloaded.GetString("name"));
		}

		[Fact]
		public void AValueWhoseSumDoesNotMatchIsDropped()
		{
			PersistentStorage storage = new PersistentStorage("test", true);
			storage.Set("coins", 5);
			storage.Set("level", 2);
			storage.Save();
			// Each value is stored under "fps_test_<key>" as a sum, a '|', then the value. This
			// keeps the sum and swaps the value for 99999.
			string saved = PlayerPrefs.GetString("fps_test_coins");
			PlayerPrefs.SetString("fps_test_coins", saved.Substring(0, saved.IndexOf('|')) + "|99999");

			Restart();
			PersistentStorage reloaded = new PersistentStorage("test", true);
			Assert.False(reloaded.Has("coins"));
			// Only the tampered key is dropped; "level", saved alongside it, still loads as 2.
			Assert.Equal(2, reloaded.GetInt("level"));
		}

		[Fact]
		public void ALegacyFormatSumIsAccepted()
		{
			StringBuilder legacy = new StringBuilder();
			// The legacy sum is MD5 over the fixed prefix string plus key plus value. Each byte is
			// written as '0' followed by the hex digit of its low four bits.
			foreach (byte b in HashUtility.MD5SumBytes("YOUR_SECRET_KEY" + "coins" + "7"))
				legacy.Append('0').Append("0123456789abcdef"[b & 0xF]);
			// The key is added to the storage's key list by hand, since PersistentStorage did not
			// write this value itself.
			PlayerPrefs.SetString("_fps_allkeys_test", "coins%");
			PlayerPrefs.SetString("fps_test_coins", legacy + "|7");

			Restart();
			Assert.Equal(7, new PersistentStorage("test", true).GetInt("coins"));
		}

		[Fact]
		public void AValueSavedWithoutASumIsDropped()
		{
			PlayerPrefs.SetString("_fps_allkeys_test", "coins%");
			// A value with no '|' and no sum is not accepted, even though its key is listed.
			PlayerPrefs.SetString("fps_test_coins", "99999");

			Restart();
			Assert.False(new PersistentStorage("test", true).Has("coins"));
		}
	}

	public class LanguageManagerTests : World
	{
		[Fact]
		public void LooksUpKeysInAnyCaseAndMarksAMiss()
		{
			Assert.Equal("OK", LanguageManager.Instance.GetText("ufGenericBtnOK"));
			// A missing key gives the key wrapped in three asterisks, not null or an empty string.
			Assert.Equal("***no_such_key***", LanguageManager.Instance.GetText("no_such_key"));
		}

		[Fact]
		public void FallsBackToEnglishAndFormatsWithTheLanguagesSeparators()
		{
			// The resources are copied under DataPath and given a German file with '.' grouping,
			// ',' decimals and a coins format. The host is then pointed at that copy.
			string resources = Path.Combine(DataPath, "Resources");
			CopyFolder(Host.ResourcesPath, resources);
			File.WriteAllText(Path.Combine(resources, "Languages", "de.txt"),
				"num_digit_group_delimiter=.\nnum_decimal_delimiter=,\ncoins={0:N0} Münzen\n");
			Host.ResourcesPath = resources;
			string lang = Environment.GetEnvironmentVariable("LANG");
			// With LANG set to German, German becomes the primary language. LANG is put back in
			// finally so later tests see the old value.
			Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
			try
			{
				Assert.Equal("de", LanguageManager.Instance.PrimaryLanguageId);
				// With "." as the group delimiter, {0:N0} formats 1234567 as "1.234.567".
				Assert.Equal("1.234.567 Münzen", LanguageManager.Instance.GetText("coins", 1234567));
				// The German file lacks this key, so lookup falls back to English, and it matches
				// in lower case.
				Assert.Equal("OK", LanguageManager.Instance.GetText("ufgenericbtnok"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("LANG", lang);
			}
		}

		[Fact]
		public void FindsKeysWrittenWithUppercaseLetters()
		{
			string resources = Path.Combine(DataPath, "Resources");
			Directory.CreateDirectory(Path.Combine(resources, "Languages"));
			File.WriteAllText(Path.Combine(resources, "Languages", "en.txt"), "Title_Text=Hello\n");
			Host.ResourcesPath = resources;
			Assert.Equal("Hello", LanguageManager.Instance.GetText("Title_Text"));
		}

		[Fact]
		public void AddsTextWhenTheDeviceLanguageHasNoFile()
		{
			string lang = Environment.GetEnvironmentVariable("LANG");
			Environment.SetEnvironmentVariable("LANG", "nl_NL.UTF-8");
			try
			{
				// Dutch has no language file, yet text added at run time is still returned by
				// GetText.
				LanguageManager.Instance.AddText("greeting", "Hallo");
				Assert.Equal("Hallo", LanguageManager.Instance.GetText("greeting"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("LANG", lang);
			}
		}

		private static void CopyFolder(string pFrom, string pTo)
		{
			foreach (string file in Directory.GetFiles(pFrom, "*", SearchOption.AllDirectories))
			{
				// GetRelativePath keeps the subfolder layout, so Languages/de.txt lands in the
				// same relative place.
				string target = Path.Combine(pTo, Path.GetRelativePath(pFrom, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
		}
	}

	public class AchievementTests : World
	{
		[Fact]
		public void CompletionIsHandedOutOnceAndProgressSurvivesARestart()
		{
			AchievementManager achievements = AchievementManager.Instance;
			// Setting first_round to 1 completes it, while 60 toward floor_100 does not. Recently
			// completed ids are handed out once, and the second call is empty.
			achievements.Set("first_round", 1);
			achievements.AddTo("floor_100", 60);
			Assert.Equal(new List<string> { "first_round" }, achievements.GetRecentlyCompletedAchievements());
			Assert.Empty(achievements.GetRecentlyCompletedAchievements());

			// A second 60 (120 in all) completes floor_100.
			achievements.AddTo("floor_100", 60);
			Assert.Equal(new List<string> { "floor_100" }, achievements.GetRecentlyCompletedAchievements());
			achievements.AddTo("coins_1000", 250);
			achievements.Save();

			Restart();
			// After the restart, 250 toward coins_1000 reads back as progress 0.25.
			Assert.Equal(0.25f, AchievementManager.Instance.Get("coins_1000").Progress);
			Assert.Equal(1f, AchievementManager.Instance.Get("first_round").Progress);
			Assert.Equal("Coin Collector", AchievementManager.Instance.Get("coins_1000").Name);
		}

		[Fact]
		public void FractionalProgressSurvivesARestart()
		{
			AchievementManager.Instance.AddTo("coins_1000", 2.5f);
			AchievementManager.Instance.Save();

			Restart();
			// The raw current value keeps its fraction; 2.5 is not rounded when saved.
			Assert.Equal(2.5f, AchievementManager.Instance.Get("coins_1000").current);
		}
	}

	public class LeaderboardTests
	{
		[Fact]
		public void EntriesAreSortedCappedAndOnePerPlayer()
		{
			// Capped at two entries, so after a, b and c, only the top two by score, b (30) and c
			// (20), remain.
			Leaderboard board = new Leaderboard { MaximumEntries = 2 };
			board.AddEntry("a", 10, false);
			board.AddEntry("b", 30, true);
			board.AddEntry("c", 20, false);
			Assert.Equal(new[] { "b", "c" }, Names(board));

			// One entry per player: b's new 5 replaces its 30. That reorders the board to c then
			// b, and b's best score becomes 5.
			board.AddEntry("b", 5, true);
			Assert.Equal(new[] { "c", "b" }, Names(board));
			Assert.Equal(5, board.GetBestScoreByName("b"));
			// A name no longer on the board gives 0.
			Assert.Equal(0, board.GetBestScoreByName("a"));
		}

		[Fact]
		public void MultipleScoresPerPlayerAndLowerIsBetter()
		{
			Leaderboard board = new Leaderboard { AllowMultipleScoresPerUser = true, ScoreSortDirection = Leaderboard.SortDirection.LowToHigh };
			board.AddEntry("a", 30, true);
			board.AddEntry("a", 10, true);
			board.AddEntry("b", 20, false);
			// With several scores per user and low-to-high sorting, the scores read 10, 20, 30.
			// The best local score is a's 10.
			Assert.Equal(new[] { 10, 20, 30 }, new List<Leaderboard.Entry>(board.AllEntries).ConvertAll(e => e.Score));
			Assert.Equal("a", board.GetBestLocalScore().PlayerName);
		}

		private static string[] Names(Leaderboard pBoard)
		{
			List<string> names = new List<string>();
			foreach (Leaderboard.Entry entry in pBoard.AllEntries)
				names.Add(entry.PlayerName);
			return names.ToArray();
		}
	}

	public class ServiceManagerTests : World
	{
		[Fact]
		public void FlurryMetricsAreDeferredUntilTheDelayThenForwardedOnce()
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured, as the metrics manager's forwarded events are only
			// visible there. The old writer is restored in finally.
			Console.SetOut(output);
			try
			{
				FlurryMetricsManager metrics = new FlurryMetricsManager();
				metrics.LogEvent("Early");
				metrics.Initialize();
				Host.Run(0.5f);
				// An event logged before Initialize is not forwarded in the first 0.5 seconds.
				Assert.DoesNotContain("Early", output.ToString());

				Host.Run(0.6f);
				metrics.LogEvent("Late");
				Host.Run(1f);
			}
			finally
			{
				Console.SetOut(console);
			}
			string log = output.ToString();
			Assert.Single(FindAll(log, "LogEvent Early"));
			// By 1.1 seconds the deferred event is forwarded. A later event goes straight through,
			// and each appears exactly once.
			Assert.Single(FindAll(log, "LogEvent Late"));
		}

		[Fact]
		public void FeaturedOfferShowsOnTheFirstCallThenEveryInterval()
		{
			List<int> shownOnCalls = new List<int>();
			int call = 0;
			OfferWallManager.Instance.ShowedFeaturedOffer += () => shownOnCalls.Add(call);
			// With (2, 3), calls 1 to 9 show the offer on calls 2, 5 and 8: first on the second
			// call, then every third.
			for (call = 1; call <= 9; call++)
				OfferWallManager.Instance.ShowFeaturedOfferEveryXTimes(2, 3, "postgame");
			// The lambda reads call after the loop, where it is 10. A separate placement with (1,
			// 1) shows on its first call, which is recorded as 10.
			OfferWallManager.Instance.ShowFeaturedOfferEveryXTimes(1, 1, "other");

			Assert.Equal(new List<int> { 2, 5, 8, 10 }, shownOnCalls);
		}

		[Fact]
		public void AndroidPopupMapsThePressedButtonTextToItsIndexOnce()
		{
			AndroidPopupManager popups = new AndroidPopupManager();
			List<int> answers = new List<int>();
			popups.ShowMessageWithButtons("Title", "Message", "Yes", "No", answers.Add);
			EtceteraAndroidManager.RaiseAlertButtonClicked("No");
			// "No" is the second button, so it gives index 1. The following "Yes" adds nothing,
			// because the callback fires once per popup.
			EtceteraAndroidManager.RaiseAlertButtonClicked("Yes");
			popups.ShowMessageWithButton("Title", "Message", "Fine", answers.Add);
			// A text matching no button of the single-button popup gives -1.
			EtceteraAndroidManager.RaiseAlertButtonClicked("Other");

			Assert.Equal(new List<int> { 1, -1 }, answers);
		}

		private static List<int> FindAll(string pText, string pPart)
		{
			List<int> found = new List<int>();
			// Each search restarts one character after the last match, so overlapping matches are
			// counted too.
			for (int i = pText.IndexOf(pPart); i >= 0; i = pText.IndexOf(pPart, i + 1))
				found.Add(i);
			return found;
		}
	}
}
