// Stand-in for the stunt and after-round menus of the "Game" scene: what the states ActiveStunts, BuyoutStunt,
// Postgame, StuntCashin, PostgameLevelup, PostgameActiveStunts, RewardTokenCashin and the popups StartFloor and
// CoinDoubler need beneath them. Buttons message their state as the scene's tk2dButtons would.
using EVDAFEN;
using UnityEngine;
using static UnityPlayer.GameMenus;

namespace UnityPlayer
{
	public static class PostgameMenus
	{
		public static void Build(Transform pMenuStateCollection)
		{
			Transform activeStunts = Find(pMenuStateCollection, "ActiveStunts");
			// Each stunt's buyout button shows with its list item.
			for (int i = 0; i < 3; i++)
			{
				Button(NewStuntListItem(activeStunts, "StuntListItem" + i).transform, "BuyoutButton" + i, "OnBuyoutButton" + i, activeStunts);
			}
			NewRankProgress(activeStunts);

			Transform buyout = Find(pMenuStateCollection, "BuyoutStunt");
			buyout.gameObject.AddComponent<BuyoutStuntMenuState>();
			Button(buyout, "BuyoutBuyButton", "OnBuyButton");
			Button(buyout, "BuyoutCancelButton", "OnCancelButton");

			BuildPostgame(Find(pMenuStateCollection, "Postgame"));

			Transform cashin = Find(pMenuStateCollection, "StuntCashin");
			StuntCashinMenuState cashinState = cashin.GetComponent<StuntCashinMenuState>();
			cashinState.StuntListItem = NewStuntListItem(cashin, "StuntListItem");
			cashinState.RankProgress = NewRankProgress(cashin);
			cashinState.Shine = Shine(cashin);

			Transform levelup = Find(pMenuStateCollection, "PostgameLevelup");
			PostgameLevelupMenuState levelupState = levelup.GetComponent<PostgameLevelupMenuState>();
			levelupState.Shine = Shine(levelup);
			levelupState.CoinValueContainer = Child(levelup, "CoinValueContainer").transform;
			levelupState.CoinValueContainer.gameObject.AddComponent<TransformBistate>();
			levelupState.CoinValue = Child(levelupState.CoinValueContainer, "CoinValue").AddComponent<tk2dTextMesh>();
			levelupState.ContinueButton = Button(levelup, "LevelupContinueButton", "OnContinueButton").gameObject.AddComponent<TransformBistate>();

			Transform stunts = Find(pMenuStateCollection, "PostgameActiveStunts");
			for (int i = 0; i < 3; i++)
			{
				NewStuntListItem(stunts, "NewStuntListItem" + i);
			}
			stunts.GetComponent<PostgameActiveStuntsMenuState>().ContinueButton = Button(stunts, "StuntsContinueButton", "OnContinueButton").gameObject.AddComponent<TransformBistate>();

			BuildRewardTokenCashin(Find(pMenuStateCollection, "RewardTokenCashin"));

			Transform startFloor = Find(pMenuStateCollection, "StartFloor");
			Button(startFloor, "StartFloorBuyButton", "OnBuy");
			Button(startFloor, "StartFloorCancelButton", "OnCancel");

			Transform coinDoubler = Find(pMenuStateCollection, "CoinDoubler");
			coinDoubler.gameObject.AddComponent<CoinDoublerTeaserPopup>();
			Button(coinDoubler, "CoinDoublerBuyButton", "OnBuy");
			Button(coinDoubler, "CoinDoublerCancelButton", "OnCancel");
		}

		private static void BuildPostgame(Transform pState)
		{
			PostgameMenuState postgame = pState.GetComponent<PostgameMenuState>();

			postgame.TextTotalCoins = Child(pState, "TextTotalCoins").AddComponent<tk2dTextMesh>();
			postgame.CoinsAnimation = Child(pState, "CoinsAnimation").AddComponent<PostgameCoinsAnimation>();
			postgame.CoinsAnimation.Text = postgame.TextTotalCoins;
			postgame.LeaderboardTray = Child(pState, "LeaderboardTray").AddComponent<LeaderboardTray>();
			postgame.LeaderboardTray.Text = Child(postgame.LeaderboardTray.transform, "LeaderboardText").AddComponent<tk2dTextMesh>();
			postgame.PlayerSprite = Child(pState, "PlayerSprite").AddComponent<PlayerBodySprite>();

			postgame.DoubleCoinsTeaser = Button(pState, "DoubleCoinsTeaser", "OnBuyDoubleCoins").gameObject.AddComponent<TransformBistate>();
			postgame.StartFloorTeaser = Button(pState, "StartFloorTeaser", "OnBuyStartFloor").gameObject.AddComponent<TransformBistate>();
			postgame.FacebookButton = Button(pState, "FacebookButton", "OnFacebookButton").gameObject.AddComponent<TransformBistate>();
			postgame.TwitterButton = Button(pState, "TwitterButton", "OnTwitterButton").gameObject.AddComponent<TransformBistate>();

			// A record or a high floor gets more confetti; the last tier takes every other round.
			ParticleSystem confettiLeft = Child(pState, "ConfettiLeft").AddComponent<ParticleSystem>();
			ParticleSystem confettiRight = Child(pState, "ConfettiRight").AddComponent<ParticleSystem>();
			postgame.EffectTiers = new PostgameMenuState.CelebrationTier[]
			{
				new PostgameMenuState.CelebrationTier { MinimumFloorsReached = 100, ConfettiParticles = new ParticleSystem[] { confettiLeft, confettiRight } },
				new PostgameMenuState.CelebrationTier { MinimumFloorsReached = 25, ConfettiParticles = new ParticleSystem[] { confettiLeft } },
				new PostgameMenuState.CelebrationTier { MinimumFloorsReached = 0, ConfettiParticles = new ParticleSystem[0] }
			};
		}

		private static void BuildRewardTokenCashin(Transform pState)
		{
			RewardTokenCashinMenuState cashin = pState.GetComponent<RewardTokenCashinMenuState>();

			// Tapping the ice cube opens it, and after the reward goes on.
			GameObject iceCube = Button(pState, "IceCube", "OnTapToken").gameObject;
			iceCube.AddComponent<TransformBistate>();
			cashin.OpenableToken = iceCube.AddComponent<IceCube>();
			cashin.OpenableToken.Ice = Child(iceCube.transform, "Ice").transform;

			cashin.InstructionText = Child(pState, "InstructionText").AddComponent<tk2dTextMesh>();
			cashin.InstructionText.gameObject.AddComponent<TransformBistate>();
			cashin.ItemNameText = Child(pState, "ItemNameText").AddComponent<tk2dTextMesh>();
			cashin.ItemNameText.gameObject.AddComponent<TransformBistate>();
			cashin.ItemIcon = Child(pState, "ItemIcon").AddComponent<tk2dSprite>();
			cashin.ItemIcon.gameObject.AddComponent<TransformBistate>();
			cashin.Shine = Shine(pState);
		}

		private static StuntListItem NewStuntListItem(Transform pParent, string pName)
		{
			GameObject item = Child(pParent, pName);
			item.AddComponent<TransformBistate>();
			return item.AddComponent<StuntListItem>();
		}

		// The bar's sprite is 2 units wide, centred on the bar, with a quad mesh that the overlay copies.
		private static RankProgress NewRankProgress(Transform pParent)
		{
			RankProgress progress = Child(pParent, "RankProgress").AddComponent<RankProgress>();
			progress.Bar = progress.transform;
			progress.ProgressSprite = Child(progress.transform, "ProgressSprite").AddComponent<tk2dSprite>();
			progress.ProgressSprite.transform.localPosition = new Vector3(-1f, 0f, 0f);
			Mesh quad = new Mesh();
			quad.vertices = new Vector3[] { new Vector3(0f, -0.5f, 0f), new Vector3(2f, -0.5f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(2f, 0.5f, 0f) };
			quad.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
			progress.ProgressSprite.GetComponent<MeshFilter>().sharedMesh = quad;
			progress.ProgressCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			return progress;
		}




	}
}
