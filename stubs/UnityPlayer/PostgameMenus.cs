// Stand-in for the stunt and after-round menus of the "Game" scene: what the states ActiveStunts, BuyoutStunt,
// Postgame, StuntCashin, PostgameLevelup, PostgameActiveStunts, RewardTokenCashin and the popups StartFloor and
// CoinDoubler need beneath them. Buttons message their state as the scene's tk2dButtons would.
using EVDAFEN;
using UnityEngine;

namespace UnityPlayer
{
	public static class PostgameMenus
	{
		public static void Build(Transform pMenuStateCollection)
		{
			Transform activeStunts = FindState(pMenuStateCollection, "ActiveStunts");
			// Each stunt's buyout button shows with its list item.
			for (int i = 0; i < 3; i++)
			{
				NewButton(NewStuntListItem(activeStunts, "StuntListItem" + i).transform, "BuyoutButton" + i, "OnBuyoutButton" + i, activeStunts);
			}
			NewRankProgress(activeStunts);

			Transform buyout = FindState(pMenuStateCollection, "BuyoutStunt");
			buyout.gameObject.AddComponent<BuyoutStuntMenuState>();
			NewButton(buyout, "BuyoutBuyButton", "OnBuyButton");
			NewButton(buyout, "BuyoutCancelButton", "OnCancelButton");

			BuildPostgame(FindState(pMenuStateCollection, "Postgame"));

			Transform cashin = FindState(pMenuStateCollection, "StuntCashin");
			StuntCashinMenuState cashinState = cashin.GetComponent<StuntCashinMenuState>();
			cashinState.StuntListItem = NewStuntListItem(cashin, "StuntListItem");
			cashinState.RankProgress = NewRankProgress(cashin);
			cashinState.Shine = NewShine(cashin);

			Transform levelup = FindState(pMenuStateCollection, "PostgameLevelup");
			PostgameLevelupMenuState levelupState = levelup.GetComponent<PostgameLevelupMenuState>();
			levelupState.Shine = NewShine(levelup);
			levelupState.CoinValueContainer = NewChild(levelup, "CoinValueContainer").transform;
			levelupState.CoinValueContainer.gameObject.AddComponent<TransformBistate>();
			levelupState.CoinValue = NewChild(levelupState.CoinValueContainer, "CoinValue").AddComponent<tk2dTextMesh>();
			levelupState.ContinueButton = NewButton(levelup, "LevelupContinueButton", "OnContinueButton").gameObject.AddComponent<TransformBistate>();

			Transform stunts = FindState(pMenuStateCollection, "PostgameActiveStunts");
			for (int i = 0; i < 3; i++)
			{
				NewStuntListItem(stunts, "NewStuntListItem" + i);
			}
			stunts.GetComponent<PostgameActiveStuntsMenuState>().ContinueButton = NewButton(stunts, "StuntsContinueButton", "OnContinueButton").gameObject.AddComponent<TransformBistate>();

			BuildRewardTokenCashin(FindState(pMenuStateCollection, "RewardTokenCashin"));

			Transform startFloor = FindState(pMenuStateCollection, "StartFloor");
			NewButton(startFloor, "StartFloorBuyButton", "OnBuy");
			NewButton(startFloor, "StartFloorCancelButton", "OnCancel");

			Transform coinDoubler = FindState(pMenuStateCollection, "CoinDoubler");
			coinDoubler.gameObject.AddComponent<CoinDoublerTeaserPopup>();
			NewButton(coinDoubler, "CoinDoublerBuyButton", "OnBuy");
			NewButton(coinDoubler, "CoinDoublerCancelButton", "OnCancel");
		}

		private static void BuildPostgame(Transform pState)
		{
			PostgameMenuState postgame = pState.GetComponent<PostgameMenuState>();

			postgame.TextTotalCoins = NewChild(pState, "TextTotalCoins").AddComponent<tk2dTextMesh>();
			postgame.CoinsAnimation = NewChild(pState, "CoinsAnimation").AddComponent<PostgameCoinsAnimation>();
			postgame.CoinsAnimation.Text = postgame.TextTotalCoins;
			postgame.LeaderboardTray = NewChild(pState, "LeaderboardTray").AddComponent<LeaderboardTray>();
			postgame.LeaderboardTray.Text = NewChild(postgame.LeaderboardTray.transform, "LeaderboardText").AddComponent<tk2dTextMesh>();
			postgame.PlayerSprite = NewChild(pState, "PlayerSprite").AddComponent<PlayerBodySprite>();

			postgame.DoubleCoinsTeaser = NewButton(pState, "DoubleCoinsTeaser", "OnBuyDoubleCoins").gameObject.AddComponent<TransformBistate>();
			postgame.StartFloorTeaser = NewButton(pState, "StartFloorTeaser", "OnBuyStartFloor").gameObject.AddComponent<TransformBistate>();
			postgame.FacebookButton = NewButton(pState, "FacebookButton", "OnFacebookButton").gameObject.AddComponent<TransformBistate>();
			postgame.TwitterButton = NewButton(pState, "TwitterButton", "OnTwitterButton").gameObject.AddComponent<TransformBistate>();

			// A record or a high floor gets more confetti; the last tier takes every other round.
			ParticleSystem confettiLeft = NewChild(pState, "ConfettiLeft").AddComponent<ParticleSystem>();
			ParticleSystem confettiRight = NewChild(pState, "ConfettiRight").AddComponent<ParticleSystem>();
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
			GameObject iceCube = NewButton(pState, "IceCube", "OnTapToken").gameObject;
			iceCube.AddComponent<TransformBistate>();
			cashin.OpenableToken = iceCube.AddComponent<IceCube>();
			cashin.OpenableToken.Ice = NewChild(iceCube.transform, "Ice").transform;

			cashin.InstructionText = NewChild(pState, "InstructionText").AddComponent<tk2dTextMesh>();
			cashin.InstructionText.gameObject.AddComponent<TransformBistate>();
			cashin.ItemNameText = NewChild(pState, "ItemNameText").AddComponent<tk2dTextMesh>();
			cashin.ItemNameText.gameObject.AddComponent<TransformBistate>();
			cashin.ItemIcon = NewChild(pState, "ItemIcon").AddComponent<tk2dSprite>();
			cashin.ItemIcon.gameObject.AddComponent<TransformBistate>();
			cashin.Shine = NewShine(pState);
		}

		private static StuntListItem NewStuntListItem(Transform pParent, string pName)
		{
			GameObject item = NewChild(pParent, pName);
			item.AddComponent<TransformBistate>();
			return item.AddComponent<StuntListItem>();
		}

		// The bar's sprite is 2 units wide, centred on the bar, with a quad mesh that the overlay copies.
		private static RankProgress NewRankProgress(Transform pParent)
		{
			RankProgress progress = NewChild(pParent, "RankProgress").AddComponent<RankProgress>();
			progress.Bar = progress.transform;
			progress.ProgressSprite = NewChild(progress.transform, "ProgressSprite").AddComponent<tk2dSprite>();
			progress.ProgressSprite.transform.localPosition = new Vector3(-1f, 0f, 0f);
			Mesh quad = new Mesh();
			quad.vertices = new Vector3[] { new Vector3(0f, -0.5f, 0f), new Vector3(2f, -0.5f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(2f, 0.5f, 0f) };
			quad.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
			progress.ProgressSprite.GetComponent<MeshFilter>().sharedMesh = quad;
			progress.ProgressCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			return progress;
		}

		// The sun shines through a collider.
		private static Sun NewShine(Transform pParent)
		{
			GameObject shine = NewChild(pParent, "Shine");
			shine.AddComponent<Collider>();
			return shine.AddComponent<Sun>();
		}

		// A button that sends pMessage to its state (the parent, unless given).
		private static tk2dButton NewButton(Transform pParent, string pName, string pMessage, Transform pState = null)
		{
			tk2dButton button = NewChild(pParent, pName).AddComponent<tk2dButton>();
			button.targetObject = (pState ?? pParent).gameObject;
			button.messageName = pMessage;
			return button;
		}

		private static GameObject NewChild(Transform pParent, string pName)
		{
			GameObject child = new GameObject(pName);
			child.transform.parent = pParent;
			return child;
		}

		private static Transform FindState(Transform pMenuStateCollection, string pName)
		{
			foreach (Transform state in pMenuStateCollection)
			{
				if (state.name == pName)
				{
					return state;
				}
			}
			throw new System.ArgumentException("No menu state " + pName);
		}
	}
}
