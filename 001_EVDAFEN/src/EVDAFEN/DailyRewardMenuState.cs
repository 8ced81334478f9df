using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The menu state that hands out the daily reward: coins for the current run of consecutive days,
	/// collected once a day, shown beside the days before and after it.
	/// </summary>
	public class DailyRewardMenuState : MenuState
	{
		/// <summary>
		/// The reward boxes of yesterday, today and tomorrow.
		/// </summary>
		public DailyRewardButton[] DayButtons;
		
		/// <summary>
		/// Coins for the first, second ... consecutive day; the last one holds for every day after.
		/// </summary>
		public int[] CoinRewards;
		
		public tk2dTextMesh HeaderText;
		
		private static readonly string[] _buttonTextIds = { "dr_collected", "dr_collect", "dr_next" }; // by DailyRewardButton.State
		
		private int _today;
		
		private int GetCoinReward(int pConsecutiveDays)
		{
			return CoinRewards[Mathf.Clamp(pConsecutiveDays, 1, CoinRewards.Length) - 1];
		}
		
		protected override void Start()
		{
			base.Start();
			foreach(DailyRewardButton button in DayButtons)
			{
				button.onCollect += OnCollect;
			}
		}
		
		protected override void EnterState(object pExtraParameter)
		{
			PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
			LanguageManager language = LanguageManager.Instance;
			WantsCoinCounter = true;
			
			// yesterday's, today's and tomorrow's boxes; on the first day of a run there is no yesterday
			_today = profile.ConsecutiveDaysPlayed;
			for(int i = 0; i < DayButtons.Length; ++i)
			{
				int day = _today - 1 + i;
				if(day < 1)
				{
					GameObjectUtility.SetVisibleRecursively(DayButtons[i].transform, false);
					continue;
				}
				DailyRewardButton.State state = day > _today ? DailyRewardButton.State.Next
					: (day == _today && profile.DailyRewardIsAvailable ? DailyRewardButton.State.Current : DailyRewardButton.State.Previous);
				DayButtons[i].Set(state, TextUtility.FormatInteger(GetCoinReward(day)), language.GetText("dr_day", day), language.GetText(_buttonTextIds[(int)state]));
			}
			
			HeaderText.text = language.GetText(profile.DailyRewardIsAvailable ? "dr_header" : "dr_comeback", _today);
			HeaderText.Commit();
			
			Invoke("OnEnteredState", TweenInBistates());
		}
		
		public override void LeaveState()
		{
			Invoke("OnLeftState", TweenOutBistates());
		}
		
		private void OnCollect(DailyRewardButton pButton)
		{
			if(pButton.ActiveState == DailyRewardButton.State.Current)
			{
				Collect();
			}
		}
		
		/// <summary>
		/// Gives today's reward if it is still to be had, then goes on to the start menu.
		/// </summary>
		protected void Collect()
		{
			if(MenuStateCollection.IsSwitchingStates)
			{
				return;
			}
			
			PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
			if(profile.DailyRewardIsAvailable)
			{
				profile.DailyRewardIsAvailable = false;
				profile.GiveBonusCoins(GetCoinReward(_today));
				PlayerProfileRegistry.Instance.SaveProfiles();
				IcyTowerMetrics.LogEvent("DailyReward", IcyTowerMetrics.StandardParams.ConsecutiveDaysPlayed);
			}
			MenuStateCollection.SwitchToState("Start");
		}
		
		protected override void OnBack()
		{
			Collect();
		}
	}
}
