/*
 * Runs the post-game screen where collected reward tokens are opened one at a time as ice cubes.
 * EnterState takes the PostGameParameters and shows a cube. A first tap runs OpenIceCubeSequence,
 * which picks a reward, applies it through GiveReward and counts it as opened. A second tap shows
 * the next cube, or saves profiles and switches to "StuntCashin" or "Postgame". The two tap flags
 * make taps alternate between opening and continuing. _postgameParameters holds the collected and
 * opened counts, and a bonus reward can raise the collected count partway through.
 */
using System;
using System.Collections;

using UnityEngine;

using EVDAFEN;

/// <summary>
/// The menu state used for cashing in after the Postgame.
/// </summary>
public class RewardTokenCashinMenuState : MenuState
{
	#region Exposed members

	/// <summary>
	/// The promotional icecube tweened in in this state.
	/// </summary>
	public IceCube OpenableToken;

	/// <summary>
	/// The text showing instructions to touch the ice cube.
	/// </summary>
	public tk2dTextMesh InstructionText;

	/// <summary>
	/// Text displaying name of the item given as a reward.
	/// </summary>
	public tk2dTextMesh ItemNameText;

	/// <summary>
	/// Header text.
	/// </summary>
	public TransformBistate HeaderText;
	
	/// <summary>
	/// Sprite displaying the item's icon.
	/// </summary>
	public tk2dSprite ItemIcon;

	/// <summary>
	/// Remaining rewards.
	/// </summary>
	public RewardTokenQueue RewardTokenQueue;
	
	/// <summary>
	/// The shine visual effect.
	/// </summary>
	public Sun Shine;

    public StuntManager StuntManager;
	
	#endregion
	
	#region Implementation members
	
	protected TransformBistate TokenBistate;
	protected TransformBistate InstructionsBistate;
	
	/// <summary>
	/// Assigned in EnterState and read by nearly every other method, so EnterState must run before
	/// any tap or back press is handled.
	/// </summary>
	protected PostGameParameters _postgameParameters; // see EnterState();
	/// <summary>
	/// True only from the end of the cube's tween-in until the next tap, so taps during the
	/// tween-in or while a cube is opening are ignored.
	/// </summary>
	protected bool _tapTokenEnabled;
	/// <summary>
	/// Set at the end of OpenIceCubeSequence once the "tap to continue" text is shown, and cleared
	/// by the tap that moves on.
	/// </summary>
	protected bool _tapToContinueEnabled;
	
	#endregion
	
	#region MonoBehaviour messages
	
	private void Awake()
	{
		TokenBistate = OpenableToken.GetComponent<TransformBistate>();
		InstructionsBistate = InstructionText.GetComponent<TransformBistate>();
		
		// A zero duration hides the shine immediately, so it only appears once a reward with an
		// icon is given.
		Shine.FadeOut(0);
	}
	
	#endregion
	
	#region Menu methods
	
	protected override void EnterState(object pExtraParameter)
	{
		// The is test is false for null as well, so a missing parameter also throws.
		if(pExtraParameter is PostGameParameters)
		{
			_postgameParameters = (PostGameParameters)pExtraParameter;
		}
		else
		{
			throw(new ArgumentException("pExtraParameter must be of type PostGameParameters"));
		}
        InstructionsBistate.SnapOut();
		if (LiveSettingsManager.Instance.ShowBannersInPostgameScreen)
		{
			AdManager.Instance.ShowAd("postgame", AdManager.AdType.Banner, -10001);
		}
		
		// Reset per visit; each open multiplies it by 0.8, so cubes open faster the more are
		// opened in a row.
		OpenableToken.SpeedMod = 1.0f;
		ShowToken();
		ItemNameText.GetComponent<TransformBistate>().SnapOut();
		
		// Invoke takes seconds, so OnEnteredState fires once the duration returned by
		// TweenInBistates has passed.
		Invoke("OnEnteredState", TweenInBistates());
	}
	
	public override void LeaveState()
	{
		Invoke("OnLeftState", TweenOutBistates());
		
		Shine.FadeOut(0.3f);
	}
	
	private void ShowToken()
	{
		InstructionText.text = LanguageManager.Instance.GetText("rt_instructions");
		InstructionText.WordWrap(8);
		InstructionText.Commit();
		InstructionsBistate.TweenIn();
		
		// Shows the tokens waiting behind the current cube. For example, 3 collected and 0 opened
		// gives 3 - 0 - 1 = 2 in the queue.
		RewardTokenQueue.ShowTokens(_postgameParameters.Results.RewardTokensCollected - _postgameParameters.RewardTokensOpened - 1);
		
		// reset ice cube
		Shine.FadeOut(0.3f);
		_tapTokenEnabled = false;
		TokenBistate.SnapOut();
		OpenableToken.Reset();
		// Tapping is re-enabled only after the tween-in duration has elapsed.
		Invoke("TokenTweenFinished", TokenBistate.TweenIn());
	}
	
	private void TokenTweenFinished()
	{
		_tapTokenEnabled = true;
	}
	
	private void OnTapToken()
	{
		if(_tapTokenEnabled)
		{
			// Cleared before the coroutine starts, so repeated taps during the opening wait cannot
			// start a second sequence.
			_tapTokenEnabled = false;
			
			StartCoroutine(OpenIceCubeSequence());
		}
		
		if(_tapToContinueEnabled)
		{
			_tapToContinueEnabled = false;
			
			InstructionsBistate.TweenOut();
			ItemNameText.GetComponent<TransformBistate>().TweenOut();
			ItemIcon.GetComponent<TransformBistate>().TweenOut();
			
			// This is compared against the live collected count, so bonus tokens extend the loop.
			// With 2 collected, a count of 1 opened shows another cube; a count of 2 opened leaves
			// the screen.
			if(_postgameParameters.RewardTokensOpened < _postgameParameters.Results.RewardTokensCollected)
			{
				ShowToken();
			}
			else
			{
				// Saves the coins, boosters and collectibles granted during this screen before the
				// state changes.
				PlayerProfileRegistry.Instance.SaveProfiles();

                // Stored in the results that are passed on, and also used to pick the next state.
                _postgameParameters.Results.CompletedStunts = this.StuntManager.HasCompletedStunts;

                if(_postgameParameters.Results.CompletedStunts)
                {
                    this.MenuStateCollection.SwitchToState("StuntCashin", _postgameParameters);
                }
                else
                {
				    this.MenuStateCollection.SwitchToState("Postgame", _postgameParameters);
                }
			}
		}
	}
	
	IEnumerator OpenIceCubeSequence()
	{
		// select reward
		RewardTokenDatabase.Reward reward = ScriptableDatabase<RewardTokenDatabase>.Instance.GetAppropriateReward(PlayerProfileRegistry.Instance.ActiveProfile);
		
		// Gives 1.0 → 0.8 → 0.64 and so on, floored at 0.1.
		OpenableToken.SpeedMod = Mathf.Max(0.1f, OpenableToken.SpeedMod * 0.8f);
		// The argument is true only for a non-coin reward that has no OpenSound of its own.
		OpenableToken.Open(reward.Type != RewardTokenDatabase.RewardType.Coins && reward.OpenSound == null);
		
		// hide stuff
		InstructionsBistate.TweenOut();
		HeaderText.TweenOut();
		
		// The wait scales with the speed modifier; the first open waits 0.69 × 0.8 = 0.552
		// seconds.
		yield return new WaitForSeconds(0.69f * OpenableToken.SpeedMod);
		
		GiveReward(reward);
		// Incremented after GiveReward, so a bonus reward's queue refresh still counts the current
		// cube. For example, 1 collected and 0 opened plus a bonus of 2 gives 3 - 0 - 1 = 2
		// queued.
		_postgameParameters.RewardTokensOpened++;

        this.StuntManager.CashedRewardToken();
		
		// prepare next
		InstructionText.text = LanguageManager.Instance.GetText("rt_taptocontinue");
		InstructionText.WordWrap(8);
		InstructionText.Commit();
		
		InstructionsBistate.TweenIn();
		
		_tapToContinueEnabled = true;
	}
	
	/// <summary>
	/// Sets the reward text and icon for the reward type, applies the reward to the active profile,
	/// logs metrics, plays the open sound, and tweens in the name plus either the icon and shine or
	/// a hidden icon.
	/// </summary>
	void GiveReward(RewardTokenDatabase.Reward pReward)
	{
		LanguageManager lm = LanguageManager.Instance;
		string rewardText = string.Empty;
		bool showIcon = true;
		bool playSound = true;
		
		switch(pReward.Type)
		{
			case RewardTokenDatabase.RewardType.Coins:
			{
				// ItemIdOrCount holds a count for this type, and int.Parse throws if it is not an
				// integer.
				int count = int.Parse(pReward.ItemIdOrCount);
				rewardText = lm.GetText(pReward.ItemStringId, count);
				ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
				
				PlayerProfileRegistry.Instance.ActiveProfile.GiveCoins(count);
				
				break;
			}
			
			case RewardTokenDatabase.RewardType.BonusRewardTokens:
			{
				int count = int.Parse(pReward.ItemIdOrCount);
				rewardText = lm.GetText(pReward.ItemStringId, count);
				ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
				
				// Raising the collected count makes the continue tap show more cubes before
				// leaving.
				_postgameParameters.Results.RewardTokensCollected += count;
				RewardTokenQueue.ShowTokens(_postgameParameters.Results.RewardTokensCollected - _postgameParameters.RewardTokensOpened - 1);
				
				break;
			}
			
			case RewardTokenDatabase.RewardType.Booster:
			{
				rewardText = lm.GetText(pReward.ItemStringId);
				ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
				
				// Here ItemIdOrCount is passed as the booster identifier, with one use granted.
				PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GiveForcedUseBoosters(pReward.ItemIdOrCount, 1);
				
				break;
			}
			
			case RewardTokenDatabase.RewardType.InstantKickback:
			{
				rewardText = lm.GetText(pReward.ItemStringId);
				ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
				
				PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GiveForcedUseBoosters(pReward.ItemIdOrCount, 1);
				
				break;
			}
			
			case RewardTokenDatabase.RewardType.Collectible:
			{
				CollectibleDatabase.CollectibleData collectibleData = GetRandomCollectible();
				// A null collectible is reported as "nothing", with both icon and sound
				// suppressed.
				if(collectibleData == null)
				{
					// tried to give out nonsensical reward
					rewardText = lm.GetText("rt_reward_nothing");
					showIcon = false;
					playSound = false;
				}
				else
				{
					rewardText = lm.GetText(pReward.ItemStringId);
					// The sprite comes from the collectible's own RewardTokenIconId rather than
					// the reward's IconId.
					ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(collectibleData.RewardTokenIconId));
					
					PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.GiveCollectible(collectibleData.Id);
					
					IcyTowerMetrics.LogEvent("Trophy",
						new System.Collections.Generic.Dictionary<string, string>() {
							{ "type"   , pReward.Id },
						}
					);
					// AllTrophies is logged when the owned count matches the database's available
					// count.
					if(PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.GetCollectibleCount() == 
						ScriptableDatabase<CollectibleDatabase>.Instance.GetAvailableCollectibleCount())
					{
						IcyTowerMetrics.LogEvent("AllTrophies", IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank | IcyTowerMetrics.StandardParams.ConnectedToFacebook | IcyTowerMetrics.StandardParams.TotalStuntsCompleted);
					}
				}
				
				break;
			}
			
			default:
			{
				// Unknown types show "nothing" without an icon, but playSound stays true, so an
				// OpenSound still plays.
				rewardText = lm.GetText("rt_reward_nothing");
				showIcon = false;
				
				break;
			}
		}
		
		IcyTowerMetrics.LogEvent("IceCubeOpened",
			new System.Collections.Generic.Dictionary<string, string>() {
				{ "reward", pReward.Type.ToString() },
			}
		);
		
		if((pReward.OpenSound != null) && playSound)
		{
			Audio.Play(pReward.OpenSound);
		}
		
		ItemNameText.text = rewardText.ToUpper();
		ItemNameText.Commit();
		ItemNameText.GetComponent<TransformBistate>().TweenIn();
		
		if(showIcon)
		{
			ItemIcon.GetComponent<TransformBistate>().TweenIn();
			Shine.FadeIn(0.3f);
		}
		else
		{
			ItemIcon.GetComponent<TransformBistate>().SnapOut();
		}
	}
	
	/// <summary>
	/// Collects every database collectible the active profile does not own and returns a random one
	/// via Choose.
	/// </summary>
	CollectibleDatabase.CollectibleData GetRandomCollectible()
	{
		// create list of collectibles not owned
		System.Collections.Generic.List<CollectibleDatabase.CollectibleData> collectiblesNotOwned = new System.Collections.Generic.List<CollectibleDatabase.CollectibleData>();
		foreach(CollectibleDatabase.CollectibleData data in ScriptableDatabase<CollectibleDatabase>.Instance.Collectibles)
		{
			if(!PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(data.Id))
			{
				collectiblesNotOwned.Add(data);
			}
		}
		
		// present random collectible
		return(collectiblesNotOwned.Choose());
	}
	
	/// <summary>
	/// Returns true when every id other than selfId is owned; an empty array also returns true.
	/// </summary>
	bool OwnAllButSelf(string selfId, string[] ids)
	{
		CollectibleInventory ci = PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory;
		foreach(string id in ids)
		{
			if(selfId != id && !ci.HasCollectible(id))
			{
				return(false);
			}
		}
		
		return(true);
	}
	
	/// <summary>
	/// Copies collectible ids in database order.
	/// </summary>
	string[] GetCollectibleIds()
	{
		string[] ids = new string[ScriptableDatabase<CollectibleDatabase>.Instance.Collectibles.Length];
		for(int i = 0; i < ScriptableDatabase<CollectibleDatabase>.Instance.Collectibles.Length; ++i)
		{
			ids[i] = ScriptableDatabase<CollectibleDatabase>.Instance.Collectibles[i].Id;
		}
		
		return(ids);
	}
	
	protected override void OnBack()
	{
		// The back button acts as a tap, so it either opens the cube or continues, depending on
		// the flags.
		OnTapToken();
	}
	
	#endregion
}
