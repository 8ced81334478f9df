// Stand-in for the "Game" scene's daily reward and credits states, the cross promotion button and the notification tiers.
using EVDAFEN;
using UnityEngine;
using static UnityPlayer.GameMenus;

namespace UnityPlayer
{
	public static class DailyMenus
	{
		public static void Build(Transform pMenuStateCollection)
		{
			BuildDailyReward(Find(pMenuStateCollection, "DailyReward"));
			BuildCredits(Find(pMenuStateCollection, "Credits"));
			BuildExtras(Find(Find(pMenuStateCollection, "Start"), "FacebookContainer"));
			BuildNotificationTiers(GameObject.Find("LocalNotificationRewards").GetComponent<LocalNotificationRewards>());
		}

		// Yesterday's, today's and tomorrow's boxes; the coins grow with the run of days.
		private static void BuildDailyReward(Transform pState)
		{
			DailyRewardMenuState state = pState.gameObject.AddComponent<DailyRewardMenuState>();
			state.CoinRewards = new int[] { 100, 150, 200, 300, 500 };
			state.HeaderText = Text(pState, "Header");
			state.DayButtons = new DailyRewardButton[] { DayButton(pState, "DailyRewardYesterday"), DayButton(pState, "DailyRewardToday"), DayButton(pState, "DailyRewardTomorrow") };
		}

		// One box with a look per state; the box's button collects when the box is today's.
		private static DailyRewardButton DayButton(Transform pParent, string pName)
		{
			Transform box = Child(pParent, pName).transform;
			DailyRewardButton button = box.gameObject.AddComponent<DailyRewardButton>();
			button.StateButtons = new DailyRewardButton.StateButton[3];
			for (int i = 0; i < 3; i++)
			{
				DailyRewardButton.State state = (DailyRewardButton.State)i;
				Transform container = Child(box, state.ToString()).transform;
				DailyRewardButton.StateButton look = new DailyRewardButton.StateButton();
				look.State = state;
				look.Container = container.gameObject;
				look.ValueText = Text(container, "Coins");
				look.DescriptionText = Text(container, "Day");
				look.ButtonTextMesh = Text(container, "Label");
				look.Button = Button(look.ButtonTextMesh.transform, box, "OnCollect");
				button.StateButtons[i] = look;
			}
			return button;
		}

		private static void BuildCredits(Transform pState)
		{
			pState.gameObject.AddComponent<CreditsMenuState>().CreditsText = Text(pState, "CreditsText");
			Button(Child(pState, "CreditsBackButton").transform, pState, "OnBackButton");
		}

		// The start menu's extras: the Facebook button on top, the cross promotion below it when there is a promo.
		private static void BuildExtras(Transform pContainer)
		{
			StartMenuExtrasContainer extras = pContainer.gameObject.AddComponent<StartMenuExtrasContainer>();
			Transform facebook = Child(pContainer, "FacebookButton").transform;
			Button(facebook, pContainer, "OnFacebookButton");
			extras.FacebookButton = facebook.gameObject.AddComponent<TransformBistate>();
			extras.FacebookButton.ManualControl = true;

			Transform promo = Child(pContainer, "CrossPromotionButton").transform;
			promo.localPosition = new Vector3(0f, -1f, 0f);
			extras.CrossPromoButton = promo.gameObject.AddComponent<CrossPromotionButton>();
			Button(promo, promo, "OnClick");
			promo.gameObject.AddComponent<TransformBistate>().ManualControl = true;
			extras.CrossPromoButton.Text = Text(promo, "PromoText");
			extras.CrossPromoButton.ImageRenderer = Add<MeshRenderer>(promo, "PromoImage");
		}

		// Coins for coming back after a day, three days or a week, up to ten times; a reminder after the first hours.
		private static void BuildNotificationTiers(LocalNotificationRewards pRewards)
		{
			pRewards.MaxLifetimeRewards = 10;
			pRewards.NotificationTiers = new LocalNotificationRewards.NotificationTier[]
			{
				Tier(4, 0, "ln_tier_first", "ln_tier_first", true),
				Tier(24, 100, "ln_tier_1", "ln_tier_1_noreward", false),
				Tier(72, 250, "ln_tier_3", "ln_tier_3_noreward", false),
				Tier(168, 500, "ln_tier_7", "ln_tier_7_noreward", false)
			};
		}

		private static LocalNotificationRewards.NotificationTier Tier(int pHours, int pCoins, string pMessage, string pNoRewardMessage, bool pFirstTimeOnly)
		{
			LocalNotificationRewards.NotificationTier tier = new LocalNotificationRewards.NotificationTier();
			tier.Hours = pHours;
			tier.CoinReward = pCoins;
			tier.MessageStringId = pMessage;
			tier.NoRewardMessageStringId = pNoRewardMessage;
			tier.FirstTimeOnly = pFirstTimeOnly;
			tier.AlignToMidday = pHours >= 24;
			return tier;
		}



		// A tappable button on pObject that messages pTarget.
		private static tk2dButton Button(Transform pObject, Transform pTarget, string pMessage)
		{
			tk2dButton button = pObject.gameObject.AddComponent<tk2dButton>();
			pObject.gameObject.AddComponent<Collider>();
			button.targetObject = pTarget.gameObject;
			button.messageName = pMessage;
			return button;
		}

	}
}
