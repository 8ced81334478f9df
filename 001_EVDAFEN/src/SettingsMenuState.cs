/*
 * Main-menu settings screen. On entry it re-lays out its buttons and syncs the sound, music and
 * touch/tilt toggles with the current state. Its handlers flip audio mutes, save the control
 * scheme to the profile and the live controller, prepare a tutorial game, restore purchases behind
 * a loading overlay, and store a desired language that takes effect after a restart. Completion of
 * a purchase restore arrives through an event subscribed in Start.
 */
using System.Collections.Generic;

using UnityEngine;

using EVDAFEN;

/// <summary>
/// The main menu's settings state.
/// </summary>
public class SettingsMenuState : MenuState
{
	#region Exposed members
	
	/// <summary>
	/// Sound toggle button.
	/// </summary>
	public tk2dButton SoundToggleButton;
	
	/// <summary>
	/// Music toggle button.
	/// </summary>
	public tk2dButton MusicToggleButton;
	
	public StateSelectButton TouchButton;
	
	public StateSelectButton TiltButton;
	
	/// <summary>
	/// More Games button.
	/// </summary>
	public TransformBistate MoreGamesButton;
	
	/// <summary>
	/// A link to the GameContext.
	/// </summary>
	public GameContext GameContext;
	
	/// <summary>
	/// A link to the loading overlay used to indicate sync with Apple's servers.
	/// </summary>
	public LoadingOverlayBehaviour LoadingOverlay;
	
	public TransformBistate LeaderboardButton;
	public TransformBistate RestoreButton;
	public TransformBistate CreditsButton;
	public TransformBistate LanguageSelectPanel;
	
	#endregion
	
	#region MonoBehaviour messages
	
	private void Start()
	{
		base.Start();
		
		// Subscribed once in Start; OnRestoreCompleted hides the overlay that OnRestoreButton
		// shows.
		PurchaseManager.Instance.PurchasesRestored += OnRestoreCompleted;
	}
	
	#endregion
	
	#region Menu methods
	
	protected override void EnterState(object pExtraParameter)
	{
		// adapt paddings
		LeaderboardButton.InState.Scale = Vector3.zero;
		LeaderboardButton.ApplyChanges();
		RestoreButton.InState.Scale = Vector3.zero;
		RestoreButton.ApplyChanges();
		CreditsButton.InState.Position = CreditsButton.OutState.Position = new Vector3(CreditsButton.InState.Position.x, LeaderboardButton.InState.Position.y, CreditsButton.InState.Position.z);
		CreditsButton.ApplyChanges();
		CreditsButton.SnapOut();
		MoreGamesButton.InState.Position = MoreGamesButton.OutState.Position = new Vector3(MoreGamesButton.InState.Position.x, LeaderboardButton.InState.Position.y, MoreGamesButton.InState.Position.z);
		MoreGamesButton.ApplyChanges();
		MoreGamesButton.SnapOut();
		
		// More Games is snapped out above and only tweened in when the live setting allows it.
		if(LiveSettingsManager.Instance.ShowMoreGamesButton)
		{
			MoreGamesButton.TweenIn();
		}
		
		UpdateSoundButton();
		UpdateMusicButton();
		UpdateInputMethodButtons();
		
		Invoke("OnEnteredState", TweenInBistates());
	}
	
	public override void LeaveState()
	{
		MoreGamesButton.TweenOut();
		LanguageSelectPanel.TweenOut();
		
		Invoke("OnLeftState", TweenOutBistates());
	}
	
	#endregion
	
	#region IMenuListener methods
	
	/// <summary>
	/// Raises the back button event.
	/// </summary>
	protected void OnBackButton()
	{
		MenuStateCollection.SwitchToState("Start", null);
	}
	
	/// <summary>
	/// Raises the sound button event.
	/// </summary>
	protected void OnSoundButton()
	{
		Audio.IsSoundEffectsMuted = !Audio.IsSoundEffectsMuted;
		UpdateSoundButton();
		
		if(Audio.IsSoundEffectsMuted)
		{
			IcyTowerMetrics.LogEvent("Mute", 
				new System.Collections.Generic.Dictionary<string, string>() {
					{ "type", "sound" },
				}
			);
		}
	}
	
	/// <summary>
	/// Raises the music button event.
	/// </summary>
	protected void OnMusicButton()
	{
		Audio.IsMusicMuted = !Audio.IsMusicMuted;
		UpdateMusicButton();
		
		if(!Audio.IsMusicMuted)
		{
			// Menu music starts only if no "_music_" unit exists, so unmuting does not start a
			// second track.
			AudioUnit unit = Audio.GetAudioUnit("_music_");
			if(unit == null)
			{
				Audio.PlayMusic(BrandingManifest<IcyTowerBranding>.Instance.MenuMusic);
			}
		}
		else
		{
			IcyTowerMetrics.LogEvent("Mute", 
				new System.Collections.Generic.Dictionary<string, string>() {
					{ "type", "music" },
				}
			);
		}
	}
	
	protected void OnLeaderboardButton()
	{
		LeaderboardManager.Instance.OpenLeaderboardDialog();
		IcyTowerMetrics.LogEvent("Screen_Leaderboards", IcyTowerMetrics.StandardParams.None);
	}
	
	protected void OnTutorialButton()
	{
		// Subscribed before PrepareGame, so the event is caught even if preparation completes
		// during the call.
		GameContext.GamePrepared += OnTutorialButtonGamePrepared;
		GameContext.NextGameParameters = new GameParameters(new TutorialTowerLayout(GameContext.CreateTowerLayout()));
		GameContext.PrepareGame(GameContext.NextGameParameters);
		
		MenuStateCollection.ExitState();
	}
	
	private void OnTutorialButtonGamePrepared()
	{
		// Unsubscribing keeps later game preparations from reopening the tutorial.
		GameContext.GamePrepared -= OnTutorialButtonGamePrepared;
		// The switch to "Tutorial" waits one frame after preparation completes.
		uFuga.Instance.DelayToNextFrame(
			delegate() 
			{
				MenuStateCollection.SwitchToState("Tutorial", null);
			}
		);
	}
	
	protected void OnCreditsButton()
	{
		MenuStateCollection.SwitchToState("Credits", null);
	}
	
	protected void OnMoreGamesButton()
	{
		W3iCore_Android.showNonIncentOfferWall();
	}
	
	protected void OnRestoreButton()
	{
		LoadingOverlay.Show("ms_contacting_appstore");
		
		// restore server-side
		PurchaseManager.Instance.RestorePurchases();
	}
	
	protected void OnRestoreCompleted(bool pSuccess)
	{
		IcyTowerMetrics.LogEvent("RestorePurchase", 
			new System.Collections.Generic.Dictionary<string, string>() {
				{ "was_successful", pSuccess ? "yes" : "no" },
			}
		);
		
		LoadingOverlay.Hide();
	}
	
	public void OnClickTouch()
	{
		SetUseTouch(true);
	}
	
	public void OnClickTilt()
	{
		SetUseTouch(false);
	}
	
	protected void SetUseTouch(bool pUseTouch)
	{
		PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl = pUseTouch;
		// Marks that the player chose a control scheme, and saves the profile immediately.
		PlayerProfileRegistry.Instance.ActiveProfile.SwitchedControls = true;
		PlayerProfileRegistry.Instance.SaveProfiles();
		
		UpdateInputMethodButtons();
		
		if(GameContext == null) Debug.LogError("Missing link GameContext on SettingsMenuState");
		else GameContext.Player.Controller.UseTouchInput = PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl;
	}
	
	#endregion
	
	#region Implementation members
	
	protected void UpdateInputMethodButtons()
	{
		bool useTouch = PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl;
		
		TouchButton.SetState(useTouch);
		TiltButton.SetState(!useTouch);		
	}
	
	protected void UpdateSoundButton()
	{
		tk2dSprite spr = SoundToggleButton.GetComponent<tk2dSprite>();
		// A muted state selects the "off" sprite and an unmuted state the "on" sprite.
		spr.spriteId = spr.GetSpriteIdByName("os_mutesound_" + (Audio.IsSoundEffectsMuted ? "off" : "on"));
	}
	
	protected void UpdateMusicButton()
	{
		tk2dSprite spr = MusicToggleButton.GetComponent<tk2dSprite>();
		spr.spriteId = spr.GetSpriteIdByName("os_mutemusic_" + (Audio.IsMusicMuted ? "off" : "on"));
	}

	private void SwitchLanguageAndRestart(string pId)
	{
		// Only the stored preference changes; the popup asks for a restart, and its button
		// callback does nothing.
		PlayerProfileRegistry.Instance.ActiveProfile.DesiredLanguage = pId;
		PlayerProfileRegistry.Instance.SaveProfiles();
		PopupManager.Instance.ShowMessageWithButton("Language changed", "Language has been changed. Please restart game.", "OK",
			delegate(int butan)
			{
			}
		);
	}
	
	void OnLanguageButton_EN()
	{
		SwitchLanguageAndRestart("en");
	}
	
	void OnLanguageButton_DE()
	{
		SwitchLanguageAndRestart("de");
	}
	
	void OnLanguageButton_ES()
	{
		SwitchLanguageAndRestart("es");
	}
	
	void OnLanguageButton_IT()
	{
		SwitchLanguageAndRestart("it");
	}
	
	void OnLanguageButton_FR()
	{
		SwitchLanguageAndRestart("fr");
	}
	
	protected override void OnBack()
	{
		OnBackButton();
	}
	
	#endregion
}
