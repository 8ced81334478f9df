/*
 * Gives coins to players who return after long idle spells and schedules local notifications that
 * announce them. While the app is paused, SetupNotifications schedules one notification per tier.
 * On start or resume all of them are cancelled, and CashinRewards pays the largest reward among
 * tiers whose hours have elapsed. Every paid reward counts toward MaxLifetimeRewards, which
 * CheckEligibility uses to stop both the rewards and the reward wording.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class LocalNotificationRewards : MonoBehaviour
{
	public StartMenuState StartMenu;
	public NotificationTier[] NotificationTiers;
	public int MaxLifetimeRewards;

	public bool UseDailyRewards = false;
	public DailyRewardMenuState DailyRewardMenuState;

	[Serializable]
	public class NotificationTier
    {
		public int Hours;
		public int CoinReward;
		public string MessageStringId;
		public string NoRewardMessageStringId;
		public bool FirstTimeOnly;
		public bool MentionDailyReward;
		public bool AlignToMidday;
    }
	
	public void CashinRewards()
	{
		if (!UseDailyRewards)
		{
			var idleTime = PlayerProfileRegistry.Instance.ActiveProfile.TimeSinceLastSession;
			
			int enabledRewards = 0;
			foreach (var t in NotificationTiers)
			{
				// Tier rewards do not add up: with tiers of 24 h/100 and 72 h/300, 80 idle hours
				// pays 300 and 30 idle hours pays 100.
				if (CheckEligibility(t) && idleTime >= TimeSpan.FromHours(t.Hours))
					enabledRewards = Mathf.Max(enabledRewards, t.CoinReward);
			}
			if (enabledRewards > 0)
			{
				PlayerProfileRegistry.Instance.ActiveProfile.GiveBonusCoins(enabledRewards);
				// Counted per payout, not per coin, against MaxLifetimeRewards.
				PlayerProfileRegistry.Instance.ActiveProfile.LocalNotificationRewardsCashed++;
				PlayerProfileRegistry.Instance.SaveProfiles();
				
				StartMenu.UpdateTexts();
				
				var lng = LanguageManager.Instance;
				PopupManager.Instance.ShowMessageWithButton(
					lng.GetText("ln_reward_title"), 
					lng.GetText("ln_reward_msg", enabledRewards), 
					lng.GetText("ln_reward_button"),
					null);
			}
		}
	}

	protected void Awake()
	{
		// sorts the tiers in ascending order
		var lst = new System.Collections.Generic.List<NotificationTier>(NotificationTiers);
		lst.Sort((a, b) => a.Hours.CompareTo(b.Hours));
		NotificationTiers = lst.ToArray();
	}

	protected void Start()
	{
		LocalNotificationManager.Instance.CancelAll();
	}
	
	protected void OnApplicationPause(bool pPause)
	{
		// Resuming cancels the pending notifications, and pausing schedules them again from the
		// current time.
		if (!pPause)
			LocalNotificationManager.Instance.CancelAll();
		else
			SetupNotifications();
	}

	protected DateTime GetMiddayTime(DateTime pTime)
	{
		// Keeps the date but sets the clock time, so a 24-hour tier scheduled at 20:00 fires at
		// 13:37 the next day, about 17 hours later.
		var time = new DateTime(pTime.Year, pTime.Month, pTime.Day, 13, 37, 0);
		return time;
	}

	protected void SetupNotifications()
	{
		var b = LanguageManager.Instance.GetText("ln_button");

		if (UseDailyRewards)
		{
			// Daily-reward mode schedules every tier with its no-reward text, ignoring
			// FirstTimeOnly and eligibility.
			foreach (var t in NotificationTiers)
			{
				var time = DateTime.Now.AddHours(t.Hours);
				if (t.AlignToMidday)
				{
					time = GetMiddayTime(time);
				}
				var text = LanguageManager.Instance.GetText(t.NoRewardMessageStringId);
				
				LocalNotificationManager.Instance.Schedule(time, text, b, 0, String.Empty, String.Empty);
			}
		}
		else
		{
			foreach (var t in NotificationTiers)
			{
				if (t.FirstTimeOnly)
				{
					if ((DateTime.Now - PlayerProfileRegistry.Instance.ActiveProfile.FirstTimePlayed).TotalHours > 24)
						continue; // skip this one if the player first played more than a day ago
				}
				
				var time = DateTime.Now.AddHours(t.Hours);
				if (t.AlignToMidday)
				{
					time = GetMiddayTime(time);
				}
				string text;
				// Ineligible tiers still send a notification, but with text that promises no
				// coins.
				if (CheckEligibility(t))
				{
					text = LanguageManager.Instance.GetText(t.MessageStringId, t.CoinReward);
				}
				else
				{
					text = LanguageManager.Instance.GetText(t.NoRewardMessageStringId);
				}
				
				LocalNotificationManager.Instance.Schedule(time, text, b, 0, String.Empty, String.Empty);
			}
		}
	}

	protected bool CheckEligibility(NotificationTier pTier)
	{
		if (pTier.CoinReward <= 0)
		{
			return false; // disabled tier
		}
		
		// A MaxLifetimeRewards of 0 makes every tier ineligible.
		if (PlayerProfileRegistry.Instance.ActiveProfile.LocalNotificationRewardsCashed >= MaxLifetimeRewards)
			return false; // maximum lifetime rewards reached
		
		return true;
	}
}
