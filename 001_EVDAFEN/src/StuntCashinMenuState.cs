/*
 * Awards the stunts finished in a game, then replays them one at a time. EnterState applies all
 * points, level-ups and coin rewards to the profile up front and records a snapshot of points and
 * level after each stunt. A chain of Invoke timers then slides each stunt card in, animates the
 * rank bar to that stunt's snapshot and slides the card out. Once the list is used up, the profile
 * is saved, the stunt list is refilled, and the flow moves on to the level-up screen when coins
 * were rewarded, or to the active stunts screen otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

public class StuntCashinMenuState : MenuState 
{
	/// <summary>
	/// Scales every timing in the sequence. 0.5 halves the durations.
	/// </summary>
	public static float SpeedMultiplier = 0.5f;
	
	public StuntManager StuntManager;
	public RankProgress RankProgress;
    public StuntListItem StuntListItem;
    public Sun Shine;
	public AudioClip SlideInSoundEffect;
	
    protected PostGameParameters _postgameParameter;
	
	private List<Stunt> _stunts;
	/// <summary>
	/// Index 0 holds the value before any stunt, and index i the value after the i-th stunt, so
	/// these lists hold one more entry than `_stunts`.
	/// </summary>
	private List<int> _visibleStuntPoints;
	private List<int> _visiblePlayerLevel;
	private List<int> _visiblePlayerRank;
	private int _currentStuntIndex = 0;
	
	/// <summary>
	/// Total coins granted by level-ups during this cash-in. It decides which screen follows.
	/// </summary>
	private int _totalCoinsRewarded = 0;
    
	protected override void EnterState(object pExtraParameter)
	{
		// Any other parameter type is rejected with an exception.
		if(pExtraParameter is PostGameParameters)
		{
			this._postgameParameter = (PostGameParameters)pExtraParameter;
		}
		else
		{
			throw new System.ArgumentException("pExtraParameter must be of type PostGameParameters");
		}
		
        // Stagger the transition in a bit
		float extraTime = this.TweenInBistates();
		this.Invoke("OnEnteredState", extraTime);
		// Timers are set before the lists below are built. Invoke runs them on a later frame, so
		// the data is ready by then.
		this.Invoke("ShowNextCompletedStunt", this.StuntListItem.Tween.InState.TransitionDelay);

        if (LiveSettingsManager.Instance.ShowBannersInPostgameScreen)
        {
            AdManager.Instance.ShowAd("postgame", AdManager.AdType.Banner, -10001);
        }

		_stunts = new List<Stunt>();
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		this._visibleStuntPoints = new List<int>(new int[] { profile.StuntPoints });
		this._visiblePlayerLevel = new List<int>(new int[] { profile.PlayerLevel });
		_currentStuntIndex = 0;
		
		_totalCoinsRewarded = 0;
		this.RankProgress.SetProgressFromPoints(profile.StuntPoints, profile.PlayerLevel);
		this.RankProgress.SetTextFromLevel(profile.PlayerLevel);
		
		// New flags are cleared before the completed stunts are processed.
		this.StuntManager.ClearNewStatus();
		
		foreach(Stunt stunt in this.StuntManager.CompletedStunts)
		{
			_stunts.Add(stunt);
			
			profile.StuntsProgress.CompleteStunt(stunt.Id, stunt.WasSkipped);
			profile.StuntPoints += stunt.PointValue;
			// The loop repeats because one stunt can be worth enough points for several level-ups.
			while(this.CheckLevelup())
			{
			}
			this._visibleStuntPoints.Add(profile.StuntPoints);
			this._visiblePlayerLevel.Add(profile.PlayerLevel);
		}
		
		if(Shine != null)
		{
			// Fading out over zero time hides the shine at once. It then fades back in after a
			// delay.
			Shine.FadeOut(0.0f * StuntCashinMenuState.SpeedMultiplier);
			Shine.FadeIn(0.5f * StuntCashinMenuState.SpeedMultiplier, 0.5f * StuntCashinMenuState.SpeedMultiplier);
		}
	}

	void Update()
	{
	}

    protected void ShowNextCompletedStunt()
    {
		// Once every stunt has been shown, the chain ends by continuing.
		if(this._currentStuntIndex >= this._stunts.Count)
		{
			this.OnContinue();
			return;
		}
		
		Stunt stunt = this._stunts[this._currentStuntIndex];
		
        // The index advances before AnimateProgress runs, so that method reads the snapshot taken
        // after this stunt. For the first stunt that is index 1.
        this._currentStuntIndex+=1;
		
        this.StuntListItem.SetStunt(stunt);
		
		EVDAFEN.Audio.Play(SlideInSoundEffect);
		
		float transitionTime = this.StuntListItem.TweenIn();
		
		this.Invoke("AnimateProgress", transitionTime);
        // The card stays fully visible for 2 × SpeedMultiplier seconds (1 second at 0.5).
        // TweenOutStunt then starts the next stunt once the tween-out completes.
        this.Invoke("TweenOutStunt", transitionTime + (2.0f * StuntCashinMenuState.SpeedMultiplier));
    }

    protected void TweenOutStunt()
    {
		this.Invoke("ShowNextCompletedStunt", StuntListItem.TweenOut());
    }
	
	protected void AnimateProgress()
	{
		RankProgress.AnimateTo(this._visibleStuntPoints[this._currentStuntIndex], this._visiblePlayerLevel[this._currentStuntIndex], 1.0f * StuntCashinMenuState.SpeedMultiplier);
	}
	
	protected bool CheckLevelup()
	{
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		// Compares the accumulated points with the requirement for the current level. The coin
		// reward uses the level before the increment.
		int xpRequired = RankDatabase.Instance.GetXpToLevelUpFromLevel(profile.PlayerLevel);
		
		if(profile.StuntPoints >= xpRequired)
		{
			int reward = RankDatabase.Instance.GetCoinReward(profile.PlayerLevel);
			profile.PlayerLevel += 1;
            
            if (profile.PlayerLevel == 2)
            {
                OfferWallManager.Instance.PostAction(185);
            }
            
			PlayerProfileRegistry.Instance.ActiveProfile.GiveCoins(reward);
			this._totalCoinsRewarded += reward;
			
			// The segmented rank-up event is logged only below level 50. The plain rank-up event
			// is always logged.
			if (profile.PlayerLevel < 50)
			{
				IcyTowerMetrics.LogEvent("Rankup_" + IcyTowerMetrics.RankSegment(profile.PlayerLevel + 1), IcyTowerMetrics.StandardParams.IsPaying | IcyTowerMetrics.StandardParams.BestFloor | IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.ConnectedToFacebook | IcyTowerMetrics.StandardParams.TotalStuntsCompleted);
			}
			IcyTowerMetrics.LogEvent("Rankup", IcyTowerMetrics.StandardParams.Rank);
			return true;
		}
		return false;
	}
   
	public override void LeaveState()
	{
		if(Shine != null)
		{
			Shine.FadeOut(0.3f * StuntCashinMenuState.SpeedMultiplier);
		}
		this.Invoke("OnLeftState", this.TweenOutBistates());
	}
	
	protected void OnContinue()
	{
		// Ignored during a state switch. OnBack also lands here, so back skips the remaining
		// animation.
		if(this.MenuStateCollection.IsSwitchingStates)
		{
			return;
		}
		// Cashed-in stunts are replaced before saving, so the saved profile already holds the new
		// stunt set.
		this.StuntManager.RemoveCompletedStunts();
        this.StuntManager.FillUpStunts();
		
		PlayerProfileRegistry.Instance.SaveProfiles();

		if(this._postgameParameter.ShowStuntTutorial)
		{
			this.ShowTutorialStep();
		}
		else
		{
			this.DoContinue();
		}
	}
	
	private void ShowTutorialStep()
	{
		// Continuing happens only when the tutorial popup's button is pressed.
		System.Func<int, bool> doContinue = (int button) =>
			{
				this.DoContinue();
				return false;
			};
		
		MessagePopup.Parameters step6 = MessagePopup.Parameters.MakeMessage(
			LanguageManager.Instance.GetText("ps_tutorial_2"),
			doContinue,
			LanguageManager.Instance.GetText("ps_tutorial_2_ok"));
		this.MenuStateCollection.ShowPopup("Message", step6);
	}
	
	private void DoContinue()
	{
		if(this._totalCoinsRewarded > 0)
		{
			PostGameParameters pgParams = this._postgameParameter;
			pgParams.LevelupCoinsRewarded = this._totalCoinsRewarded;
						
			this.MenuStateCollection.SwitchToState("PostgameLevelup", pgParams);
		}
		else
		{
			this.MenuStateCollection.SwitchToState("PostgameActiveStunts", this._postgameParameter);
		}
	}
	
	protected override void OnBack()
	{
		this.OnContinue();
	}
}
