/*
 * Runs the main menu screen: on entry it sets up the next game, refreshes the coin display and
 * slides its pieces in, but it jumps straight to the daily reward screen when one is pending.
 * Showing is deferred while the loading screen is visible, and FinishAppearing then does the
 * music, tweens and foldout setup. An extra-options foldout slides in and out, pushing the logo
 * and prompt up and moving the camera offset, and `_extraFoldoutIsOpen` keeps the open, close,
 * start and leave paths in step. Start either opens the tutorial or the booster screen. A hidden
 * immediate-mode debug panel can fake game results, reset the profile and trigger ads.
 */
using UnityEngine;
using System;

public class StartMenuState : MenuState
{
	public TransformBistate ExtraOptionsButton;
	public TransformBistate ExtraOptionsFoldout;
	public GameContext GameContext;
	public TransformBistate FacebookContainer;
	public TransformBistate Logo;
	public TransformBistate ClickToPlay;
	public TrackingCamera GameCamera;
	public float CameraOffsetClosed;
	public float CameraOffsetOpen;
	public tk2dTextMesh TextCoins;
    public tk2dTextMesh TextStunts;
	public MyStuffNotificationBall MyStuffNotificationBall;
	public AudioClip StartGameSound;
    public AudioClip NormalButtonSound;
	public StuntManager StuntManager;
	
	/// <summary>
	/// Shared by the open, close, start and leave paths, so it must match what is on screen. While
	/// true, starting a game first closes the foldout.
	/// </summary>
	protected bool _extraFoldoutIsOpen = false;
	/// <summary>
	/// OnGUI draws the debug panel only while this is true. Entering and leaving the state clear
	/// it.
	/// </summary>
	protected bool _debugMenuIsOpen = false;
	
	/// <summary>
	/// Starts with the closed camera offset and listens for app pause and resume so that a daily
	/// reward can interrupt the menu on return.
	/// </summary>
	protected void Start()
	{
		base.Start();
		this.GameCamera.MenuOffset = this.CameraOffsetClosed;
		EVDAFEN.uFuga.onApplicationPause += this.OnPause;
	}
	
	private void OnPause(bool pOnPause)
	{
		// Reacts only to a resume while this menu is the active state. The check runs one frame
		// later, and the screen switches to the daily reward if one has become available.
		if(pOnPause == false && this.MenuStateCollection.ActiveState == this)
		{
			EVDAFEN.uFuga.Instance.DelayToNextFrame(() =>
			{
				if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable)
				{
					this.MenuStateCollection.SwitchToState("DailyReward");
				}
			});
		}
	}
	
	public void UpdateTexts()
	{
		if(this.TextCoins != null)
		{
			this.TextCoins.text = EVDAFEN.TextUtility.FormatInteger(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance);
			this.TextCoins.Commit();
		}
		
		// The stunts text is always cleared here. TextCoins is null-checked but TextStunts and
		// MyStuffNotificationBall are not, so those must be assigned.
		this.TextStunts.text = string.Empty;
		this.TextStunts.Commit();

		this.MyStuffNotificationBall.Refresh();
	}

    #region States
	protected override void EnterState(object pExtraParameter)
	{
		// The coin counter is hidden on a player's first run.
		_debugMenuIsOpen = false;
		WantsCoinCounter = !EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.IsFirstTimePlaying;
		
		if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable)
		{
			// OnEnteredState is called before switching away, so the state completes its entry
			// without showing any of its own visuals.
			OnEnteredState();
			this.MenuStateCollection.SwitchToState("DailyReward");
		}
		else
		{
			this.gameObject.SetActive(true);
			this.ExtraOptionsFoldout.gameObject.SetActive(false);
			
			// A fresh tower layout is built on every entry. The game is prepared only when these
			// parameters would force a restart, so returning with an unchanged setup keeps the
			// prepared game.
			GameContext.NextGameParameters = new EVDAFEN.GameParameters(this.GameContext.CreateTowerLayout());
			if(this.GameContext.GetWouldCauseGameRestart(this.GameContext.NextGameParameters))
			{
				this.GameContext.PrepareGame(this.GameContext.NextGameParameters);
			}
			
			UpdateTexts();
			
			// While the loading screen covers the view, appearing waits for its BecameInvisible
			// event, so the tweens and music are not spent behind it.
			if(EVDAFEN.LoadingScreen.Instance.IsVisible)
			{
				EVDAFEN.LoadingScreen.Instance.BecameInvisible += this.OnLoadingScreenBecameHidden;
			}
			else
			{
				this.FinishAppearing();
			}
		}
	}
	
	protected void OnLoadingScreenBecameHidden()
	{
		// Unsubscribes first so the handler runs once per entry and does not pile up over repeated
		// visits.
		EVDAFEN.LoadingScreen.Instance.BecameInvisible -= this.OnLoadingScreenBecameHidden;
		this.FinishAppearing();
	}
	
	protected void FinishAppearing()
	{
		EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
		EVDAFEN.Audio.PlayMusic(EVDAFEN.BrandingManifest<IcyTowerBranding>.Instance.MenuMusic);
		// OnEnteredState fires once the longest bistate tween-in returns.
		this.Invoke("OnEnteredState", this.TweenInBistates());
		if(profile.IsFirstTimePlaying)
		{
			// First-time players never see the extra-options button.
			this.ExtraOptionsButton.SnapOut();
		}
		else
		{
			if(!this._extraFoldoutIsOpen)
			{
				// When the foldout is already open it is left as it is. Otherwise it is forced
				// closed, with the button shown, and the Facebook container's local position is
				// reset to zero.
				this.CloseExtraFoldout(true);
				FacebookContainer.transform.localPosition = Vector3.zero;
			}
		}
	}

	protected void OnEnteredState()
	{
		base.OnEnteredState();
	}
	
	public override void LeaveState()
	{
		this._debugMenuIsOpen = false;
		
		// Leaving waits for whichever finishes last: the bistate tween-out, or the Facebook
		// container tween-out when the foldout is open.
		float extraTime = this.TweenOutBistates();
		if(this._extraFoldoutIsOpen == true)
		{
			extraTime = Mathf.Max(extraTime, this.FacebookContainer.TweenOut());
		}
		this.GameCamera.MenuOffset = this.CameraOffsetClosed;
		
		this.Invoke("OnLeftState", extraTime);
	}
	#endregion

	protected void OnEnable()
	{
		this.ExtraOptionsButton.GetComponent<tk2dButton>().ButtonUpEvent += this.OnExtraOptionsButton;
	}
	
	protected void OnDisable()
	{
		// These null checks guard against teardown order, when the button may already be
		// destroyed.
		if(this.ExtraOptionsButton != null)
		{
			tk2dButton button = this.ExtraOptionsButton.GetComponent<tk2dButton>();
			if(button != null)
			{
				button.ButtonUpEvent -= this.OnExtraOptionsButton;
			}
		}
	}
	
	private float OpenExtraFoldout()
	{
		this.ExtraOptionsButton.TweenOut();
		this.ExtraOptionsFoldout.gameObject.SetActive(true);
		this.ExtraOptionsFoldout.TweenIn();
		
		// The foldout's travel is the vertical distance between its in and out positions. The logo
		// rises 20% of it and the play prompt 30%. For example, a 100-unit travel lifts the logo
		// by 20 and the prompt by 30.
		float extraFoldoutHeight = Mathf.Abs(ExtraOptionsFoldout.GetInState().Position.y - ExtraOptionsFoldout.GetOutState().Position.y) * 1;
		Vector3 logoMovement = new Vector3(0, extraFoldoutHeight * 0.2f, 0);
		Vector3 clickToPlayMovement = new Vector3(0, extraFoldoutHeight * 0.3f, 0);
		float duration = this.ExtraOptionsFoldout.GetInState().TransitionTime;
		this.GameCamera.MenuOffset = this.CameraOffsetOpen;
		
		// Both moves reuse the foldout's duration and easing so everything slides together.
		Go.to(Logo.transform, duration, new TweenConfig(){ easeType = EVDAFEN.TweenCompat.ConvertEaseType(this.ExtraOptionsFoldout.InState.TransitionEaseType) }.localPosition(Logo.InState.Position + logoMovement, false));
		Go.to(ClickToPlay.transform, duration, new TweenConfig(){ easeType = EVDAFEN.TweenCompat.ConvertEaseType(this.ExtraOptionsFoldout.InState.TransitionEaseType) }.localPosition(ClickToPlay.InState.Position + clickToPlayMovement, false));
		
		this.FacebookContainer.TweenIn();
		
		_extraFoldoutIsOpen = true;
		// Returns the in-transition time. Callers may use it as a delay.
		return this.ExtraOptionsFoldout.InState.TransitionTime;
	}
	
	/// <summary>
	/// pShowFoldoutButton is false when leaving for a game or the tutorial, so the button does not
	/// reappear behind the switch.
	/// </summary>
	private float CloseExtraFoldout(bool pShowFoldoutButton)
	{
		if(pShowFoldoutButton)
		{
			this.ExtraOptionsButton.TweenIn();
		}
		this.ExtraOptionsFoldout.TweenOut();
		// Closing reuses the in-state duration and easing. The logo and prompt return to their own
		// in positions.
		float duration = this.ExtraOptionsFoldout.InState.TransitionTime;
		this.GameCamera.MenuOffset = this.CameraOffsetClosed;
		
		Go.to(Logo.transform, duration, new TweenConfig(){ easeType = EVDAFEN.TweenCompat.ConvertEaseType(this.ExtraOptionsFoldout.InState.TransitionEaseType) }.localPosition(Logo.InState.Position, false));
		Go.to(ClickToPlay.transform, duration, new TweenConfig(){ easeType = EVDAFEN.TweenCompat.ConvertEaseType(this.ExtraOptionsFoldout.InState.TransitionEaseType) }.localPosition(ClickToPlay.InState.Position, false));
		
		this.FacebookContainer.TweenOut();
		
		_extraFoldoutIsOpen = false;
		return this.ExtraOptionsFoldout.InState.TransitionTime;
	}
	
	private void OnStartGameButton()
	{
		// Clicks during a state switch are ignored, which also absorbs double taps.
		if(this.MenuStateCollection.IsSwitchingStates)
		{
			return;
		}
		
		if(_extraFoldoutIsOpen)
		{
			// With the foldout open, the method closes it, hides the logo and prompt, and calls
			// itself again after the close duration. By then `_extraFoldoutIsOpen` is false, so
			// the second call takes the else branch.
			float hideDelay = CloseExtraFoldout(false);
			this.Invoke("OnStartGameButton", hideDelay);
			Logo.TweenOut();
			ClickToPlay.TweenOut();
		}
		else
		{
			EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
			// The tutorial shows on the first play, or after switching controls when the tutorial
			// for the current control scheme was not seen within 7 days. SwitchedControls is then
			// cleared, so the next start goes to booster selection.
			if(profile.IsFirstTimePlaying ||
				(profile.SwitchedControls && !this.HasSeenTutorial(7)))
			{
				profile.SwitchedControls = false;
				this.MenuStateCollection.SwitchToState("Tutorial");
				EVDAFEN.Audio.Play("startgame", this.StartGameSound);
			}
			else
			{
				this.MenuStateCollection.SwitchToState("BoosterSelect");
				EVDAFEN.Audio.Play("startgame", this.NormalButtonSound);
			}
		}
	}

	/// <summary>
	/// Returns true when fewer than `days` whole days have passed since the current control
	/// scheme's tutorial was last seen. For example, seen 3 days ago gives 3 &lt; 7, so true. Seen
	/// 7 days ago gives false.
	/// </summary>
	private bool HasSeenTutorial(int days)
	{
		if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl)
		{
			return (DateTime.Today - EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.TouchTutorialSeen).Days < days;
		}
		return (DateTime.Today - EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.TiltTutorialSeen).Days < days;
	}

	private void OnTutorialButton()
	{
		// The foldout closes without restoring its button because the menu is being left.
		CloseExtraFoldout(false);
		this.MenuStateCollection.SwitchToState("Tutorial");
		EVDAFEN.Audio.Play("startgame", this.StartGameSound);
	}

	private void OnExtraOptionsButton(tk2dButton source)
	{
		OpenExtraFoldout();
	}

	private void OnMyStuffButton()
	{
		this.MenuStateCollection.SwitchToState("MyStuff", new MyStuffMenuState.Parameters());
	}

	protected void OnStuntsButton()
	{
		this.MenuStateCollection.SwitchToState("ActiveStunts");
	}
	
	protected void OnStatsButton()
	{
		this.MenuStateCollection.SwitchToState("Stats");
	}
	
	protected void OnSettingsButton()
	{
		this.MenuStateCollection.SwitchToState("Settings");
	}
	
	/// <summary>
	/// Acts the same as the start button, including the foldout-closing path.
	/// </summary>
	protected void OnResetButtonClicked()
	{
		this.OnStartGameButton();
	}
	
	#region Debug
	private void OnGUI()
	{
		if(!_debugMenuIsOpen)
		{
            return;
		}

		// Button sizes scale with the screen: 5% of its height and 30% of its width.
		GUILayoutOption[] sizes = new GUILayoutOption[]{
				GUILayout.Height(Screen.height * 0.05f),
				GUILayout.Width(Screen.width * 0.3f)
			};

        GUILayout.BeginVertical();
        GUILayout.Label("Tower Base Skin: " + EVDAFEN.BrandingManifest<IcyTowerBranding>.Instance.BaseTowerSkin.Id);
        GUILayout.Label("Unique ID: " + EVDAFEN.DeviceIdentity.UniqueIdentifier);
        GUILayout.Label("A/B Test Cohort: " + EVDAFEN.ABTestManager.Instance.CohortKey);
        GUILayout.Label("MAC Address: " + EVDAFEN.DeviceIdentity.MACAddress);
        GUILayout.Label("IMEI: " + EVDAFEN.DeviceIdentity.IMEI);
        GUILayout.Label("Android ID: " + EVDAFEN.DeviceIdentity.AndroidId);

        if(GUILayout.Button("Reset and Quit", sizes))
        {
        	MessagePopup.Parameters resetPopup = MessagePopup.Parameters.MakeYesNo(
        		"This'll reset your local progress as if you just installed the game. The game will quit and have to be restarted. Grundletastic! Sure you want to do that?",
        		(int button) =>
        		{
        			// Button index 1 confirms. The profile is reset, stunt points and level are
        			// zeroed, and everything is saved before the stunts and texts reload. OnBack
        			// quits the application half a second later.
        			if(button == 1)
        			{
			        	EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.Reset();
			        	EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntPoints = 0;
			        	EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel = 0;
						EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();

						this.StuntManager.Reload();
						this.UpdateTexts();

						EVDAFEN.LiveSettingsManager.Instance.Reset();
						this.Invoke("OnBack", 0.5f);
        			}
        			return false;
        		});
            this.MenuStateCollection.ShowPopup("Message", resetPopup);
        }

        if(GUILayout.Button("Give forced use rescue wings", sizes))
        {
            EVDAFEN.BoosterInventory inventory = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory;
            inventory.GiveForcedUseBoosters("Kickback", 1);
            Debug.Log(string.Format("You now have {0} total of which {1} are forced use", inventory.GetCount("Kickback"), inventory.GetForcedUseCount("Kickback")));
        }
        if(GUILayout.Button("Show daily reward", sizes))
		{
			this.MenuStateCollection.SwitchToState("DailyReward");
		}
		if(GUILayout.Button("Goto Gameover", sizes))
		{
			this.FakeGameover(0, 0);
		}
		if(GUILayout.Button("Complete 1 stunt", sizes))
		{
			this.FakeGameover(1, 0);
		}
		if(GUILayout.Button("Complete 3 stunts", sizes))
		{
			this.FakeGameover(3, 0);
		}
		if(GUILayout.Button("Get 10 ice cubes", sizes))
		{
			this.FakeGameover(0, 10);
		}
        
        if(GUILayout.Button("Reset Facebook", sizes))
        {
            EVDAFEN.FacebookManager.Instance.EndSession();
        }

        if (GUILayout.Button("Authorize With Facebook", sizes))
        {
            EVDAFEN.FacebookManager.Instance.Authorize(() =>
            {
                Debug.Log("Authorized with facebook: " + string.Join(", ", EVDAFEN.FacebookManager.Instance.GrantedPermissions.ToArray()));
            });
        }

		if(GUILayout.Button("Stunt Test", sizes))
		{
			EVDAFEN.uFuga.Storage.temporary.Set("stunttest", true);
			this.FakeGameover(3, 0);
		}

        if (GUILayout.Button("Show Banner Ad", sizes))
        {
            EVDAFEN.AdManager.Instance.PrepareAd("Menu", EVDAFEN.AdManager.AdType.Banner);
            EVDAFEN.AdManager.Instance.ShowAd("Menu", EVDAFEN.AdManager.AdType.Banner, -10000);
        }

        if (GUILayout.Button("Show Interstitial", sizes))
        {
            EVDAFEN.AdManager.Instance.PrepareAd("MenuFS", EVDAFEN.AdManager.AdType.Interstitial);
            EVDAFEN.AdManager.Instance.ShowAd("MenuFS", EVDAFEN.AdManager.AdType.Interstitial, -10000);
        }

        GUILayout.EndVertical();
	}
    #endregion

    /// <summary>
    /// Builds fake results without playing. Coins fall in 100–599 and floors in 50–499, because the
    /// int Random.Range excludes its upper bound.
    /// </summary>
    protected void FakeGameover(int stuntsToComplete, int rewardTokens)
    {
		PostGameParameters pgparams = new PostGameParameters{
                Results = new GameResults{
				RewardTokensCollected = rewardTokens,
				CoinsCollected = UnityEngine.Random.Range(100, 600),
				Floor = UnityEngine.Random.Range(50, 500),
			}
        };

		int remainingStunts = stuntsToComplete;
		foreach(Stunt stunt in this.StuntManager.ActiveStunts)
		{
			// Post-decrement means exactly stuntsToComplete stunts are marked. For example, 3
			// passes the checks at 3, 2 and 1, then breaks at 0. Passing 0 marks none.
			if(remainingStunts-- <= 0)
			{
				break;
			}
			stunt.IsCompleted = true;
			pgparams.Results.CompletedStunts = true;
		}
		
		// Reward tokens take priority over stunts. The stunt branch depends on the requested
		// count, not on how many stunts were actually marked.
		if(pgparams.Results.RewardTokensCollected > 0)
		{
			this.MenuStateCollection.SwitchToState("RewardTokenCashin", pgparams);
		}
		else if(stuntsToComplete > 0)
		{
			this.MenuStateCollection.SwitchToState("StuntCashin", pgparams);
		}
		else
		{
			this.MenuStateCollection.SwitchToState("Postgame", pgparams);
		}
    }
    
    /// <summary>
    /// Back on the start menu quits the application.
    /// </summary>
    protected override void OnBack()
    {
    	Application.Quit();
    }
}
