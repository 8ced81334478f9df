// Stand-in for the "Game" scene: Startup, the MenuStateCollection with one child per menu state (named by the
// state name the code switches to), the children and buttons the start, settings, stats, booster select, pause,
// tutorial and message states address, and LocalNotificationRewards. Buttons message their state as the scene's
// tk2dButtons would. The after-round, daily and shop states get their parts from PostgameMenus, DailyMenus and
// ShopMenus.
using EVDAFEN;
using UnityEngine;

namespace UnityPlayer
{
	public static class GameMenus
	{
		private static readonly string[] StateNames =
		{
			"Start", "DailyReward", "Settings", "Stats", "Credits", "ActiveStunts", "BuyoutStunt", "BoosterSelect", "Game",
			"Screenshot", "Tutorial", "MyStuff", "Postgame", "PostgameActiveStunts", "PostgameLevelup", "StuntCashin",
			"RewardTokenCashin", "Message", "StartFloor", "CoinDoubler"
		};

		public static void Build()
		{
			new GameObject("Startup").AddComponent<Startup>();
			// The states are its children; after the first frame only the state shown stays active.
			Transform menus = new GameObject("MenuStateCollection").AddComponent<MenuStateCollection>().transform;
			foreach (string name in StateNames)
			{
				Child(menus, name);
			}

			BuildStart(State<StartMenuState>(menus, "Start"));
			BuildSettings(State<SettingsMenuState>(menus, "Settings"));
			BuildStats(State<StatsMenuState>(menus, "Stats"));
			BuildBoosterSelect(State<BoosterSelectMenuState>(menus, "BoosterSelect"));
			State<GamePseudoMenuState>(menus, "Game");
			BuildScreenshot(State<ScreenshotMenu>(menus, "Screenshot"));
			BuildTutorial(State<TutorialMenuState>(menus, "Tutorial"));
			BuildMessage(State<MessagePopup>(menus, "Message"));
			State<ActiveStuntsMenuState>(menus, "ActiveStunts");
			State<PostgameMenuState>(menus, "Postgame");
			State<PostgameActiveStuntsMenuState>(menus, "PostgameActiveStunts");
			State<PostgameLevelupMenuState>(menus, "PostgameLevelup");
			State<StuntCashinMenuState>(menus, "StuntCashin");
			State<RewardTokenCashinMenuState>(menus, "RewardTokenCashin");
			State<StartFloorTeaserPopup>(menus, "StartFloor");

			new GameObject("LocalNotificationRewards").AddComponent<LocalNotificationRewards>();

			PostgameMenus.Build(menus);
			DailyMenus.Build(menus);
			ShopMenus.Build(menus);
		}

		// Play and the shop on the menu itself; the tutorial, stats and settings in the extras foldout.
		private static void BuildStart(StartMenuState pStart)
		{
			Transform state = pStart.transform;
			pStart.TextCoins = Add<tk2dTextMesh>(state, "CoinsText");
			pStart.TextStunts = Add<tk2dTextMesh>(state, "StuntsText");
			pStart.Logo = Bistate(state, "Logo");
			pStart.ClickToPlay = Button(state, "PlayButton", "OnStartGameButton").gameObject.AddComponent<TransformBistate>();
			pStart.FacebookContainer = Bistate(state, "FacebookContainer");
			Transform myStuff = Button(state, "MyStuffButton", "OnMyStuffButton").transform;
			pStart.MyStuffNotificationBall = NotificationBall(myStuff);
			Button(state, "StuntsButton", "OnStuntsButton");

			// The foldout button opens the foldout through its ButtonUpEvent.
			pStart.ExtraOptionsButton = Button(state, "ExtraOptionsButton", null).gameObject.AddComponent<TransformBistate>();
			pStart.ExtraOptionsFoldout = Bistate(state, "ExtraOptionsFoldout");
			Transform foldout = pStart.ExtraOptionsFoldout.transform;
			Button(foldout, "TutorialButton", "OnTutorialButton", state);
			Button(foldout, "StatsButton", "OnStatsButton", state);
			Button(foldout, "SettingsButton", "OnSettingsButton", state);
		}

		private static void BuildSettings(SettingsMenuState pSettings)
		{
			Transform state = pSettings.transform;
			pSettings.SoundToggleButton = Button(state, "SoundButton", "OnSoundButton");
			pSettings.SoundToggleButton.gameObject.AddComponent<tk2dSprite>();
			pSettings.MusicToggleButton = Button(state, "MusicButton", "OnMusicButton");
			pSettings.MusicToggleButton.gameObject.AddComponent<tk2dSprite>();
			pSettings.TouchButton = StateSelect(state, "TouchButton", "OnClickTouch");
			pSettings.TiltButton = StateSelect(state, "TiltButton", "OnClickTilt");
			pSettings.MoreGamesButton = Button(state, "MoreGamesButton", "OnMoreGamesButton").gameObject.AddComponent<TransformBistate>();
			pSettings.LeaderboardButton = Button(state, "LeaderboardButton", "OnLeaderboardButton").gameObject.AddComponent<TransformBistate>();
			pSettings.RestoreButton = Button(state, "RestoreButton", "OnRestoreButton").gameObject.AddComponent<TransformBistate>();
			pSettings.CreditsButton = Button(state, "CreditsButton", "OnCreditsButton").gameObject.AddComponent<TransformBistate>();
			Button(state, "TutorialButton", "OnTutorialButton");
			Button(state, "BackButton", "OnBackButton");
			pSettings.LanguageSelectPanel = Bistate(state, "LanguageSelectPanel");
			foreach (string language in new string[] { "EN", "DE", "ES", "IT", "FR" })
			{
				Button(pSettings.LanguageSelectPanel.transform, "LanguageButton_" + language, "OnLanguageButton_" + language, state);
			}
			pSettings.LoadingOverlay = Add<LoadingOverlayBehaviour>(state, "LoadingOverlay");
			pSettings.LoadingOverlay.Text = Add<tk2dTextMesh>(pSettings.LoadingOverlay.transform, "LoadingText");
		}

		// A touch/tilt choice: its own sprite is hidden while it is chosen, the chosen look shown.
		private static StateSelectButton StateSelect(Transform pState, string pName, string pMessage)
		{
			tk2dButton button = Button(pState, pName, pMessage);
			button.gameObject.AddComponent<tk2dSprite>();
			StateSelectButton select = button.gameObject.AddComponent<StateSelectButton>();
			select.BackgroundOn = Add<tk2dSlicedSprite>(button.transform, "BackgroundOn");
			select.YellowCheckbox = Add<tk2dSlicedSprite>(button.transform, "YellowCheckbox");
			select.Shine = Shine(button.transform);
			return select;
		}

		// The two stats columns scroll with the trophy case under their own camera.
		private static void BuildStats(StatsMenuState pStats)
		{
			Transform state = pStats.transform;
			pStats.InternalCamera = Add<Camera>(state, "StatsCamera");
			pStats.DraggableContainer = Add<DraggableContainer>(state, "StatsScroller");
			pStats.DraggableContainer.ViewCamera = pStats.InternalCamera;
			Transform columns = pStats.DraggableContainer.transform;
			pStats.LeftText = Add<tk2dTextMesh>(columns, "StatsLeft");
			pStats.RightText = Add<tk2dTextMesh>(columns, "StatsRight");
			pStats.TrophySpriteCollection = Add<tk2dSpriteCollectionData>(state, "TrophySprites");

			// One button per trophy, named by the trophy's id, copied from the prefab.
			TrophyCase trophies = Add<TrophyCase>(columns, "TrophyCase");
			trophies.TrophyCamera = pStats.InternalCamera;
			trophies.MaxTrophiesPerRow = 4;
			trophies.TrophySpacing = new Vector2(1.5f, 1.5f);
			trophies.TrophyBaseScale = 1f;
			trophies.TrophyPrefab = Add<tk2dSprite>(Prefabs(state), "Trophy");
			trophies.TrophyPrefab.collection = pStats.TrophySpriteCollection;
			trophies.TrophyPrefab.gameObject.AddComponent<tk2dButton>();
			pStats.TrophyCase = trophies;
			Button(state, "BackButton", "OnBackButton");
		}

		// The state copies the button prefab once per booster.
		private static void BuildBoosterSelect(BoosterSelectMenuState pSelect)
		{
			Transform state = pSelect.transform;
			BoosterSelectButton button = Add<BoosterSelectButton>(Prefabs(state), "BoosterButton");
			Transform parts = button.transform;
			tk2dButton tap = button.GetComponent<tk2dButton>();
			tap.targetObject = button.gameObject;
			tap.messageName = "OnClick";
			Add<tk2dTextMesh>(parts, "Name");
			button.Icon = Add<tk2dSprite>(parts, "Icon");
			button.BackgroundOn = Add<tk2dSlicedSprite>(parts, "BackgroundOn");
			button.Checkbox = Add<tk2dSlicedSprite>(parts, "Checkbox");
			button.DeselectedTag = Add<tk2dSlicedSprite>(parts, "DeselectedTag");
			button.SelectedTag = Add<tk2dSlicedSprite>(parts, "SelectedTag");
			button.FreeText = Add<tk2dTextMesh>(parts, "FreeText");
			button.PriceText = Add<tk2dTextMesh>(parts, "PriceText");
			button.StockText = Add<tk2dTextMesh>(parts, "StockText");
			button.Shine = Shine(parts);
			pSelect.ButtonTemplate = button;
			Button(state, "PlayButton", "OnPlayButton");
			Button(state, "BackButton", "OnBackButton");
		}

		private static void BuildScreenshot(ScreenshotMenu pScreenshot)
		{
			// The pause view moves the game's own camera.
			GameObject gameCamera = GameObject.Find("Game Camera");
			if (gameCamera != null)
			{
				pScreenshot.cam = gameCamera.GetComponent<Camera>();
			}
			Button(pScreenshot.transform, "ResumeButton", "Resume");
		}

		// The pages in order: running by tilt or touch, the high jump, then the goal; Next, Skip and Play buttons.
		private static void BuildTutorial(TutorialMenuState pTutorial)
		{
			Transform state = pTutorial.transform;
			pTutorial.TalkingHead = TalkingHead(state);
			GameObject device = Child(state, "TiltingDevice");
			device.AddComponent<tk2dSprite>();
			device.AddComponent<TransformBistate>();
			pTutorial.TiltingDevice = device.AddComponent<TiltingDevice>();
			pTutorial.NextButton = Button(state, "NextButton", "OnNextButton").gameObject.AddComponent<TransformBistate>();
			pTutorial.PlayButton = Button(state, "PlayButton", "OnNextButton").gameObject.AddComponent<TransformBistate>();
			pTutorial.SkipButton = Button(state, "SkipButton", "OnSkipButton").gameObject.AddComponent<TransformBistate>();
			pTutorial.OnScreenControls = Bistate(state, "OnScreenControls");

			// Input curves over the page's simulation time, in seconds: -1 full left, 1 full right.
			TiltingTutorialPage running = Add<TiltingTutorialPage>(state, "RunningPage");
			running.SimulationTime = 4f;
			running.SimulationInput = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0.6f), new Keyframe(2f, 0f), new Keyframe(3f, -0.6f), new Keyframe(4f, 0f));
			running.TouchSimulationInput = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1.9f, 1f), new Keyframe(2.1f, -1f), new Keyframe(4f, -1f));
			HighJumpTutorialPage jumping = Add<HighJumpTutorialPage>(state, "HighJumpPage");
			jumping.SimulationTime = 4f;
			jumping.SimulationInput = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1.9f, 1f), new Keyframe(2.1f, -1f), new Keyframe(4f, -1f));
			pTutorial.Pages = new TutorialPage[] { running, jumping, Add<OutroTutorialPage>(state, "OutroPage") };
		}

		// Up to two answer buttons below the talking head; an icon for some messages.
		private static void BuildMessage(MessagePopup pMessage)
		{
			Transform state = pMessage.transform;
			pMessage.TalkingHead = TalkingHead(state);
			pMessage.Buttons = new tk2dButton[2];
			pMessage.ButtonTexts = new tk2dTextMesh[2];
			for (int i = 0; i < 2; i++)
			{
				pMessage.Buttons[i] = Button(state, "Button" + i, "Button" + i + "Clicked");
				pMessage.Buttons[i].gameObject.AddComponent<tk2dSprite>();
				pMessage.Buttons[i].gameObject.AddComponent<TransformBistate>();
				pMessage.ButtonTexts[i] = Add<tk2dTextMesh>(pMessage.Buttons[i].transform, "ButtonText" + i);
			}
			pMessage.IconContainer = Bistate(state, "IconContainer");
			pMessage.Icon = Add<tk2dSprite>(pMessage.IconContainer.transform, "Icon");
		}

		// Speaks letter by letter, 40 letters a second.
		private static TutorialTalkingHead TalkingHead(Transform pState)
		{
			GameObject head = Child(pState, "TalkingHead");
			head.AddComponent<TransformBistate>();
			TutorialTalkingHead talkingHead = head.AddComponent<TutorialTalkingHead>();
			talkingHead.Text = Add<GradualText>(head.transform, "Speech");
			talkingHead.Text.LetterTimeInterval = 0.025f;
			talkingHead.Text.MaximumWidth = 40f;
			return talkingHead;
		}

		private static MyStuffNotificationBall NotificationBall(Transform pParent)
		{
			MyStuffNotificationBall ball = Add<MyStuffNotificationBall>(pParent, "MyStuffNotificationBall");
			ball.gameObject.AddComponent<tk2dSprite>();
			ball.CountText = Add<tk2dTextMesh>(ball.transform, "AffordableItems");
			return ball;
		}

		// The sun shines through a collider.
		internal static Sun Shine(Transform pParent)
		{
			GameObject shine = Child(pParent, "Shine");
			shine.AddComponent<Collider>();
			return shine.AddComponent<Sun>();
		}

		internal static T State<T>(Transform pMenus, string pName) where T : MenuState
		{
			foreach (Transform state in pMenus)
			{
				if (state.name == pName)
				{
					return state.gameObject.AddComponent<T>();
				}
			}
			throw new System.ArgumentException("No menu state " + pName);
		}

		// An inactive holder: the prefabs under it never run; their copies are active.
		private static Transform Prefabs(Transform pParent)
		{
			GameObject prefabs = Child(pParent, "Prefabs");
			prefabs.SetActive(false);
			return prefabs.transform;
		}

		// A button that sends pMessage to its state (the parent, unless given).
		internal static tk2dButton Button(Transform pParent, string pName, string pMessage, Transform pState = null)
		{
			tk2dButton button = Add<tk2dButton>(pParent, pName);
			if (pMessage != null)
			{
				button.targetObject = (pState ?? pParent).gameObject;
				button.messageName = pMessage;
			}
			return button;
		}

		internal static TransformBistate Bistate(Transform pParent, string pName)
		{
			return Add<TransformBistate>(pParent, pName);
		}

		internal static T Add<T>(Transform pParent, string pName) where T : Component
		{
			return Child(pParent, pName).AddComponent<T>();
		}

		internal static tk2dTextMesh Text(Transform pParent, string pName)
		{
			return Add<tk2dTextMesh>(pParent, pName);
		}

		// The child of that name.
		internal static Transform Find(Transform pParent, string pName)
		{
			foreach (Transform child in pParent)
			{
				if (child.name == pName)
				{
					return child;
				}
			}
			throw new System.ArgumentException("No child " + pName + " under " + pParent.name);
		}

		internal static GameObject Child(Transform pParent, string pName)
		{
			GameObject child = new GameObject(pName);
			child.transform.parent = pParent;
			return child;
		}
	}
}
