/*
 * Tests for the stunt buyout, stunt and reward-token cash-in, and the postgame screen, driven from
 * the start screen. State switches and presses each run two seconds before the assertions. Stunts
 * reaches the StuntManager through the ActiveStunts menu state. BuyoutPrice recomputes the
 * expected price from the stunt database, so tests compare balances without fixed numbers. Text
 * reads a named tk2dTextMesh. Several tests restart at the end to check that coins, level and
 * boosters were saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	/// <summary>
	/// Stunt buyout, stunt and reward token cash-in and the postgame screen, through the "Game" level.
	/// </summary>
	public class PostgameTests : World
	{
		private static StuntManager Stunts
		{
			get
			{
				// The ActiveStunts state is found among the menu root's direct children by name.
				// It gives null if no child has that name.
				foreach (Transform state in Menus.transform)
					if (state.name == "ActiveStunts")
						return state.GetComponent<ActiveStuntsMenuState>().StuntManager;
				return null;
			}
		}

		// A run of the program up to its first menu state.
		private void Start()
		{
			UnityPlayer.Levels.RegisterAll();
			Host.LoadLevel("StartScreen");
			Host.Run(5f);
		}

		private static void SwitchTo(string pState, object pParameter = null)
		{
			Menus.SwitchToState(pState, pParameter);
			Host.Run(2f);
		}

		private static void Press(string pObject, string pMethod = "Press")
		{
			GameObject.Find(pObject).SendMessage(pMethod);
			Host.Run(2f);
		}

		private static string Text(string pObject)
		{
			return GameObject.Find(pObject).GetComponent<tk2dTextMesh>().text;
		}

		private static int BuyoutPrice(Stunt pStunt)
		{
			StuntDatabase database = ScriptableDatabase<StuntDatabase>.Instance;
			// Base cost plus a per-point cost times the stunt's points. For example, a base of 50
			// and 10 per point give 80 for a 3-point stunt.
			return database.BuyoutCoinCostBase + database.BuyoutCoinCostPerPoint * pStunt.PointValue;
		}

		[Fact]
		public void BuyingOutAStuntTakesItsPriceAndCashesItInAsSkipped()
		{
			Start();
			Profile.GiveCoins(1000);
			int coins = Profile.CoinBalance;
			SwitchTo("ActiveStunts");
			// The stunt shown by the first list item, whose buyout button is BuyoutButton0.
			Stunt stunt = GameObject.Find("StuntListItem0").GetComponent<StuntListItem>().Stunt;

			Press("BuyoutButton0");
			Assert.Equal("BuyoutStunt", ActiveState);
			// The buyout screen's name text contains the stunt's localized name in upper case.
			Assert.Contains(LanguageManager.Instance.GetText(stunt.NameStringId).ToUpper(), Text("NameText"));
			Press("BuyoutBuyButton");
			Assert.Equal(coins - BuyoutPrice(stunt), Profile.CoinBalance);
			// Buying takes the price and completes the stunt as skipped. After three seconds the
			// flow reaches PostgameActiveStunts.
			Assert.True(stunt.IsCompleted && stunt.WasSkipped);

			Host.Run(3f);
			Assert.Equal("PostgameActiveStunts", ActiveState);
			Assert.Equal(1, Profile.StuntsProgress.CompletedStuntsCount);
			Assert.Equal(stunt.PointValue, Profile.StuntPoints);
			Assert.False(Profile.StuntsProgress.HasActiveStunt(stunt.Id));
			// The completed stunt's points are credited, it leaves the active set, and the slots
			// are refilled to three.
			Assert.Equal(3, Stunts.ActiveStunts.Count());
			Press("StuntsContinueButton");
			Assert.Equal("ActiveStunts", ActiveState);
		}

		[Fact]
		public void WithoutTheCoinsTheBuyoutOnlyOffersToBuyCoins()
		{
			Start();
			// Taking the whole balance leaves 0 coins for the buyout attempt.
			Profile.TakeCoins(Profile.CoinBalance);
			SwitchTo("ActiveStunts");
			Press("BuyoutButton0");
			Stunt stunt = Stunts.ActiveStunts.First();

			// Without coins, the buy press only opens a MessagePopup. The state stays BuyoutStunt
			// and the stunt is not completed.
			Press("BuyoutBuyButton");
			Assert.Equal("BuyoutStunt", ActiveState);
			Assert.IsType<MessagePopup>(Menus.ActivePopup);
			Assert.False(stunt.IsCompleted);
			Assert.Equal(0, Profile.CoinBalance);
		}

		[Fact]
		public void ReloadingTheStuntsLeavesOneObjectForEachActiveStunt()
		{
			Start();
			// After a reload, the Stunt components under the manager match the active stunts one
			// to one, so no stunt objects are left over.
			Stunts.Reload();
			Host.Run(0.1f);
			Assert.Equal(Stunts.ActiveStunts.Count(), Stunts.GetComponentsInChildren<Stunt>().Length);
		}

		[Fact]
		public void ACompletedStuntsPointsLevelTheRankAndPayTheReward()
		{
			Start();
			RankDatabase ranks = ScriptableDatabase<RankDatabase>.Instance;
			// The player starts one point short of the first level-up, so any completed stunt's
			// points push past it.
			Profile.StuntPoints = ranks.GetXpToLevelUpFromLevel(0) - 1;
			int coins = Profile.CoinBalance;
			Stunts.ActiveStunts.First().IsCompleted = true;

			// The cash-in is told a stunt was completed. It leads to PostgameLevelup at level 1
			// and pays the level-0 coin reward.
			SwitchTo("StuntCashin", new PostGameParameters { Results = new GameResults { CompletedStunts = true } });
			Host.Run(2f);
			Assert.Equal("PostgameLevelup", ActiveState);
			Assert.Equal(1, Profile.PlayerLevel);
			Assert.Equal(coins + ranks.GetCoinReward(0), Profile.CoinBalance);

			Host.Run(3f);
			Assert.Equal(TextUtility.FormatInteger(ranks.GetCoinReward(0)), Text("CoinValue"));
			Press("LevelupContinueButton");
			// The level-up continue opens a message popup. Its first button leads on to
			// PostgameActiveStunts.
			Press("Message", "Button0Clicked");
			Assert.Equal("PostgameActiveStunts", ActiveState);
			Assert.Equal(3, Stunts.ActiveStunts.Count(s => !s.IsCompleted));
			Press("StuntsContinueButton");
			Assert.Equal("Postgame", ActiveState);

			Restart();
			Assert.Equal(1, Profile.PlayerLevel);
			Assert.Equal(coins + ranks.GetCoinReward(0), Profile.CoinBalance);
		}

		[Fact]
		public void EachTokenOpensIntoARewardThatReachesTheProfile()
		{
			Start();
			RewardTokenDatabase tokens = ScriptableDatabase<RewardTokenDatabase>.Instance;
			// The first two fixed rewards are expected from the first two tokens: a coin amount,
			// then a booster id.
			RewardTokenDatabase.Reward coinReward = tokens.Rewards.First(r => r.Id == tokens.FixedRewards[0]);
			RewardTokenDatabase.Reward boosterReward = tokens.Rewards.First(r => r.Id == tokens.FixedRewards[1]);
			int coins = Profile.CoinBalance;

			SwitchTo("RewardTokenCashin", new PostGameParameters { Results = new GameResults { RewardTokensCollected = 2 } });
			Press("IceCube");
			// For the coin reward, ItemIdOrCount holds the count. It is added to the balance and
			// formatted into the upper-case item name.
			Assert.Equal(coins + int.Parse(coinReward.ItemIdOrCount), Profile.CoinBalance);
			Assert.Equal(LanguageManager.Instance.GetText(coinReward.ItemStringId, int.Parse(coinReward.ItemIdOrCount)).ToUpper(), Text("ItemNameText"));

			Press("IceCube");
			Press("IceCube");
			// The booster reward adds one forced use of that booster. With two tokens, the fourth
			// press leaves for Postgame.
			Assert.Equal(1, Profile.BoosterInventory.GetForcedUseCount(boosterReward.ItemIdOrCount));
			Press("IceCube");
			Assert.Equal("Postgame", ActiveState);

			Restart();
			Assert.Equal(coins + int.Parse(coinReward.ItemIdOrCount), Profile.CoinBalance);
			Assert.Equal(1, Profile.BoosterInventory.GetForcedUseCount(boosterReward.ItemIdOrCount));
		}

		[Fact]
		public void AfterARoundThePostgameShowsItsResultsAndPlayAgainLeadsToBoosterSelect()
		{
			Start();
			SwitchTo("BoosterSelect");
			Press("PlayButton");
			// Four seconds of alternating full tilt, then no tilt for 60 seconds, after which the
			// round must have reached Postgame.
			for (int i = 0; i < 4; i++)
			{
				Host.SetAcceleration(new Vector3(i % 2 == 0 ? 1f : -1f, 0f, 0f));
				Host.Run(1f);
			}
			Host.SetAcceleration(Vector3.zero);
			Host.Run(60f);

			Assert.Equal("Postgame", ActiveState);
			GameResults results = ((PostgameMenuState)Menus.ActiveState).LastGameResults;
			Assert.True(results.Floor > 0);
			// On a fresh profile, the round's floor becomes the all-time highest floor. The
			// leaderboard text shows it after the localized label.
			Assert.Equal(Profile.AlltimeHighestFloor, results.Floor);
			Assert.Equal(LanguageManager.Instance.GetText("pg_floors", results.Floor).ToUpper(), Text("TextFloor"));
			Assert.Equal(TextUtility.FormatInteger(results.CoinsCollected), Text("TextCoins"));
			Assert.Equal(TextUtility.FormatInteger(Profile.CoinBalance), Text("TextTotalCoins"));
			Assert.Contains(LanguageManager.Instance.GetText("stats_alltimefloor") + ": " + results.Floor, Text("LeaderboardText"));

			Press("ButtonPlayAgain");
			Assert.Equal("BoosterSelect", ActiveState);
		}

		[Fact]
		public void TheRoundsCoinsCountUpAndTheCoinDoublerIsNotPaidFor()
		{
			Start();
			Profile.GiveCoins(400);
			// The round's 400 coins were already given to the profile. The total starts at "0" and
			// counts up to "400" within three seconds.
			Menus.SwitchToState("Postgame", new PostGameParameters { Results = new GameResults { Floor = 10, CoinsCollected = 400 } });
			Host.Run(0.5f);
			Assert.Equal("0", Text("TextTotalCoins"));
			Host.Run(2.5f);
			Assert.Equal("400", Text("TextTotalCoins"));

			Press("DoubleCoinsTeaser");
			Assert.IsType<CoinDoublerTeaserPopup>(Menus.ActivePopup);
			// The buy press closes the teaser popup without granting the permanent doubler, so the
			// round's coins stay at 400.
			Press("CoinDoublerBuyButton");
			Assert.Null(Menus.ActivePopup);
			Assert.False(Profile.OwnsPermanentDoubleCoinUnlock);
			Assert.Equal("400", Text("TextCoins"));
		}
	}
}
