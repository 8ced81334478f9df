/*
 * Runs the screen shown after a game ends. EnterState first passes through an interstitial-ad
 * gate. RealEnterState then reads the run's results, picks at most one purchase teaser, fills the
 * texts and header, and brings the screen in. With no fresh results it tweens everything in at
 * once; otherwise a coroutine plays confetti, punch-scales the labels and counts the coins up. The
 * fields _lastGameResults, _showHand and the two counters keep their values between entries, so an
 * entry without results shows the previous run again.
 */
using EVDAFEN;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain data for one finished run. A new instance has every field at zero or false, which is what
/// the missing-results fallback in RealEnterState relies on.
/// </summary>
public class GameResults {
	public bool CompletedStunts;
	public int NumberOfCombos;
	public int Score;
	public int Floor;
	public int CoinsCollected;
	public int RewardTokensCollected;
}

/// <summary>
/// Passed to EnterState as its extra parameter. A null Results makes the screen reuse the last
/// results it stored.
/// </summary>
public class PostGameParameters {
	public GameResults Results;
	public int RewardTokensOpened = 0;
	public int LevelupCoinsRewarded = 0;
	public Boolean RankedUp = false;
	public Boolean ShowStuntTutorial;
	public string NextState = string.Empty;
}

public class PostgameMenuState : MenuState {
	/// <summary>
	/// Serializable so EffectTiers can be edited in the inspector. CurrentTier takes the first tier
	/// in array order whose minimum the floor reaches, so higher minimums must come first. Element
	/// 0 is also used for any record run.
	/// </summary>
	[Serializable]
	public class CelebrationTier {
		public int MinimumFloorsReached;
		public AudioClip ApplauseSound;
		public ParticleSystem[] ConfettiParticles;
	}

	public int PostgameHintCount = 5;
	/// <summary>
	/// Players below this PlayerLevel skip the ads and featured offers on Play Again and Quit.
	/// </summary>
	public int InterstitialsMinimumLevel = 2;

	public tk2dButton ButtonPlayAgain;
	public tk2dButton ButtonMystuff;
	public tk2dButton ButtonQuit;
	public tk2dTextMesh TextFloor;
	public tk2dTextMesh TextCoins;
	public tk2dTextMesh TextTotalCoins;
	public tk2dTextMesh TextHeader;
	public TransformBistate HandAnimation;
	public MyStuffNotificationBall MyStuffNotificationBall;
	public TransformBistate MyStuffFreeCoinsBadge;
	public PostgameCoinsAnimation CoinsAnimation;
	public PlayerBodySprite PlayerSprite;
	public LeaderboardTray LeaderboardTray;
	public TransformBistate DoubleCoinsTeaser;
	public TransformBistate StartFloorTeaser;
	public TransformBistate FacebookButton;
	public TransformBistate TwitterButton;
	public Transform ScoreContainer;

	public GameContext GameContext;

	public AudioClip PlayAgainSound;
	public AudioClip ButtonSound;

	public CelebrationTier[] EffectTiers;

	/// <summary>
	/// Kept across entries and replaced only when new results arrive.
	/// </summary>
	GameResults _lastGameResults;
	public GameResults LastGameResults { get { return _lastGameResults; } }
	PlayerProfile _myProfile;
	/// <summary>
	/// Chooses PlayHand's next tween: true tweens the hand in, false tweens it out.
	/// </summary>
	bool handState = false;
	/// <summary>
	/// Set only by the shop-reminder header; it hides the free-coins badge and is passed on to
	/// MyStuff.
	/// </summary>
	bool _showHand;
	/// <summary>
	/// Zero means the hand is still; any positive value is elapsed time (starting at 0.01) that
	/// drives the wobble in Update.
	/// </summary>
	float _animateHand = 0.0f;
	/// <summary>
	/// Raised once per entry that has results when free offers are enabled. The badge appears on
	/// odd values, so on every other such entry.
	/// </summary>
	int _freeCoinsBadgeCounter = 0;
	/// <summary>
	/// Counts the games where the player could afford an upgrade but owns none. The reminder shows
	/// on odd counts.
	/// </summary>
	int _remindAboutPowerupsCounter;

	bool ShouldShowFreeCoinsBadge {
		get {
			// Example: counter 3 and no hand gives true; counter 4, or any count while the hand
			// shows, gives false.
			return !_showHand && _freeCoinsBadgeCounter % 2 == 1;
		}
	}

	void Start() {
		base.Start();

		// Removed in OnDestroy so a destroyed menu is no longer called back.
		uFuga.onApplicationPause += OnPause;
	}

	void OnDestroy() {
		uFuga.onApplicationPause -= OnPause;
	}

	void OnPause(bool pOnPause) {
		// Acts only on resume (pOnPause false) while this menu is active. The daily-reward check
		// waits one frame, then switches states if a reward is available.
		if (!pOnPause && MenuStateCollection.ActiveState == this) {
			uFuga.Instance.DelayToNextFrame(() => {
				if (PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable) {
					MenuStateCollection.SwitchToState("DailyReward", null);
				}
			});
		}
	}

	/// <summary>
	/// Returns null when no results are stored or no tier minimum is met. Example with minimums
	/// 500, 200, 0 and floor 250 (not a record): the second tier.
	/// </summary>
	CelebrationTier CurrentTier {
		get {
			if (_lastGameResults != null) {
				// Equality means a run that matches the stored record, including a tie with an
				// earlier best, counts as a record.
				if (_myProfile.AlltimeHighestFloor == _lastGameResults.Floor ||
					_myProfile.AlltimeHighestCoins == _lastGameResults.CoinsCollected) {
					return EffectTiers[0];
				}

				// If we didnt reach a new record show the first tier whose floor minimum was reached
				foreach (CelebrationTier tier in EffectTiers) {
					if (_lastGameResults.Floor >= tier.MinimumFloorsReached) {
						return tier;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Passes RealEnterState as the callback, so none of the screen setup runs until AdManager
	/// invokes it.
	/// </summary>
	protected override void EnterState(object pExtraParameter) {
		var ads = LiveSettingsManager.Instance.Interstitials_PrePostgame;
		AdManager.Instance.ShowAdEveryXTimes(ads.First, ads.Interval, "PrePostgame", AdManager.AdType.Interstitial, 0, () => RealEnterState(pExtraParameter));
	}

	void RealEnterState(object pExtraParameter) {
		_myProfile = PlayerProfileRegistry.Instance.ActiveProfile;

		var shouldShowOfferWall = true;
		var shouldShowFacebook = true;

		// Prepare FB button
		if (!FacebookManager.Instance.IsAvailable) {
			// Without the share service, the other button moves halfway toward the hidden one.
			// Example: x of 1 and -1 gives diff 2, new x 0. Its out state is pinned there, and the
			// hidden button gets scale zero in both states.
			var diff = TwitterButton.GetInState().Position - FacebookButton.GetInState().Position;
			TwitterButton.GetInState().Position = FacebookButton.GetInState().Position + diff / 2.0f;
			TwitterButton.GetOutState().Position = TwitterButton.GetInState().Position;
			TwitterButton.ApplyChanges();
			FacebookButton.GetInState().Scale = Vector3.zero;
			FacebookButton.GetOutState().Scale = Vector3.zero;
			FacebookButton.ApplyChanges();

			shouldShowFacebook = false;
		}

		if (!shouldShowOfferWall && !shouldShowFacebook) {
			ScoreContainer.transform.localPosition = -Vector3.up * 0.45f;
		}
		else {
			ScoreContainer.transform.localPosition = Vector3.zero;
		}

		// Stays true when no results were passed. The screen then reuses the old results and skips
		// the celebration.
		var isNew = true;
		// Set results
		if (pExtraParameter is PostGameParameters) {
			var postGameParameter = (PostGameParameters)pExtraParameter;
			if (postGameParameter.Results != null) {
				_lastGameResults = postGameParameter.Results;
				isNew = false;
			}
		}
		if (_lastGameResults == null) {
			Debug.LogError("No game results in postgame!");
			_lastGameResults = new GameResults();
		}

		// Example: record 420, floor 350 gives a gap of 70, so close is true and the record is not
		// broken. With floor above 300, the start-floor teaser shows unless already owned.
		bool hasDoneCloseToRecordFloor = _myProfile.AlltimeHighestFloor - _lastGameResults.Floor < 100;
		bool didBreakFloorRecord = _lastGameResults.Floor >= _myProfile.AlltimeHighestFloor;

		// The start-floor teaser takes priority. Each branch snaps the other teaser out, so the
		// two never show together.
		if (!_myProfile.OwnsPermanentHigherStartFloorUnlock && !didBreakFloorRecord && _lastGameResults.Floor > 300 && hasDoneCloseToRecordFloor) {
			DoubleCoinsTeaser.SnapOut();
			StartFloorTeaser.TweenIn();
		}
		else {
			StartFloorTeaser.SnapOut();

			// The double-coins teaser needs at least 300 coins in this run and no owned doubler.
			if (!_myProfile.OwnsPermanentDoubleCoinUnlock && _lastGameResults.CoinsCollected >= 300) {
				DoubleCoinsTeaser.TweenIn();
			}
			else {
				DoubleCoinsTeaser.SnapOut();
			}
		}

		// SetupTexts also sets _showHand through EvaluateAndSetHeader, so it must run before the
		// badge and hand checks below.
		SetupTexts();

		Audio.CrossFadeMusic(1f, BrandingManifest<IcyTowerBranding>.Instance.MenuMusic);

		MyStuffNotificationBall.Hide();
		MyStuffFreeCoinsBadge.SnapOut();
		// Stays inactive until ShowHand turns it on.
		HandAnimation.gameObject.SetActive(false);
		PlayerSprite.LoadSettingsFromProfile();
		PlayerSprite.ForcePlay(PlayerBodySprite.BodySpriteClipId.Huge);
		LeaderboardTray.ShowLeaderboard();

		if (LiveSettingsManager.Instance.ShowBannersInPostgameScreen) {
			AdManager.Instance.ShowAd("postgame", AdManager.AdType.BannerFortyEight, -10001);
		}

		if (isNew) {
			InstantEnterState();
		}
		else {
			// The badge counter only moves on entries that have results, so repeat instant entries
			// keep the same badge state.
			if (PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled) {
				_freeCoinsBadgeCounter++;
			}

			StartCoroutine(EnterStateCoroutine());
		}
	}

	protected void InstantEnterState() {
		// Tweens in every child bistate not under manual control, with no delay, then schedules
		// OnEnteredState after the longest tween. The coin count-up is stopped, not played.
		var maxWait = 0f;
		foreach (var bistate in GetComponentsInChildren<TransformBistate>()) {
			if (!bistate.ManualControl) {
				maxWait = Mathf.Max(maxWait, bistate.TweenInWithDelay(0.0f));
			}
		}

		Invoke("OnEnteredState", maxWait);

		CoinsAnimation.Stop();
		MyStuffNotificationBall.Refresh();

		if (ShouldShowFreeCoinsBadge) {
			MyStuffNotificationBall.Hide();
			MyStuffFreeCoinsBadge.TweenIn();
		}

		if (_showHand) {
			ShowHand();
		}
	}

	/// <summary>
	/// Timeline: at 0s the first confetti burst and counter reset; at 0.4s the second burst and
	/// applause; at 0.5s the floor label punch; at 1.5s the coin label punch and count-up.
	/// </summary>
	protected IEnumerator EnterStateCoroutine() {
		Invoke("OnEnteredState", TweenInBistates());
		// Starts from the balance before this run. Example: balance 1000 and 150 collected start
		// at 850 and count up to 1000.
		CoinsAnimation.ResetTo(_myProfile.CoinBalance - _lastGameResults.CoinsCollected, _lastGameResults.CoinsCollected);

		// Confetti!
		SpawnConfetti();
		yield return new WaitForSeconds(0.4f);
		SpawnConfetti();

		if (CurrentTier != null && CurrentTier.ApplauseSound != null) {
			Audio.Play(CurrentTier.ApplauseSound);
		}

		yield return new WaitForSeconds(0.1f);
		TweenCompat.PunchScale(TextFloor.transform, new Vector3(.5f, .5f, 1f), 1f);
		yield return new WaitForSeconds(0.9f);

		yield return new WaitForSeconds(0.1f);
		TweenCompat.PunchScale(TextCoins.transform, new Vector3(0.5f, .5f, 1f), 1f);
		// The handler removes itself when it runs, so repeated entries don't stack subscriptions.
		CoinsAnimation.Completed += CoinsAnimationCompleted;
		CoinsAnimation.AnimateTo(_myProfile.CoinBalance);


		if (ShouldShowFreeCoinsBadge) {
			MyStuffFreeCoinsBadge.TweenIn();
		}

		// Example: floor 180 with no record still counts as doing well, since it is 150 or more. A
		// review is only asked for at PlayerLevel 2 or above.
		var playerDidWell = _myProfile.AlltimeHighestFloor == _lastGameResults.Floor ||
		                    _myProfile.AlltimeHighestCoins == _lastGameResults.CoinsCollected ||
		                    _lastGameResults.Floor >= 150;
		var profile = PlayerProfileRegistry.Instance.ActiveProfile;

		if (playerDidWell && profile.PlayerLevel >= 2) {
			ReviewManager.Instance.AskForReview(0, 48, LanguageManager.Instance.GetText("gn_plzrate_title"), LanguageManager.Instance.GetText("gn_plzrate_body"));
		}

		if (_showHand) {
			ShowHand();
		}
	}

	protected void CoinsAnimationCompleted() {
		// One-shot. After Refresh, the ball is hidden again whenever the badge is due, as
		// InstantEnterState also does.
		CoinsAnimation.Completed -= CoinsAnimationCompleted;
		MyStuffNotificationBall.Refresh();
		if (ShouldShowFreeCoinsBadge) {
			MyStuffNotificationBall.Hide();
		}
	}

	/// <summary>
	/// Header order: shop reminder or record first, then the input tip, then a random game-over
	/// line. Random.Range with ints excludes the upper bound, so the fallback index is 1 to 12.
	/// Choosing a record or reminder header clears the tip flag.
	/// </summary>
	protected void SetupTexts() {
		var lm = LanguageManager.Instance;
		if (TextFloor != null) {
			TextFloor.text = LanguageManager.Instance.GetText("pg_floors", _lastGameResults.Floor).ToUpper();
			TextFloor.Commit();
		}
		if (TextCoins != null) {
			TextCoins.text = TextUtility.FormatInteger(_lastGameResults.CoinsCollected);
			TextCoins.Commit();
		}
		if (TextTotalCoins != null) {
			TextTotalCoins.text = TextUtility.FormatInteger(_myProfile.CoinBalance);
			TextTotalCoins.Commit();
		}
		if (!EvaluateAndSetHeader()) {
			if (!EvaluateAndSetHeaderAboutTouchOrTilt()) {
				// Fallback
				TextHeader.text = lm.GetText("pg_gameover_" + UnityEngine.Random.Range(1, 13)).ToUpper();
			}
		}
		else {
			_myProfile.ShowedInputTipLastTime = false;
		}
		TextHeader.WordWrap(8f);
		TextHeader.Commit();
	}

	protected Boolean EvaluateAndSetHeaderAboutTouchOrTilt() {
		// The tip never shows on two games in a row: a tip last time clears the flag and declines
		// now.
		if (_myProfile.ShowedInputTipLastTime) {
			_myProfile.ShowedInputTipLastTime = false;
			return false;
		}

		// The chance starts at 0.3 and drops 0.04 per earlier tip. Example: 5 tips give 0.1, 7
		// give 0.02, and 8 or more clamp to 0.
		var chances = Mathf.Clamp(0.3f - (_myProfile.ShowedInputTipTimes * 0.04f), 0f, 0.3f);

		// Random roll
		if (UnityEngine.Random.value < chances) {
			_myProfile.ShowedInputTipLastTime = true;
			_myProfile.ShowedInputTipTimes++;

			// Touch players are told about tilt, and tilt players about touch.
			if (_myProfile.UseTouchControl) {
				TextHeader.text = LanguageManager.Instance.GetText("pg_gameover_tilt").ToUpper();
			}
			else {
				TextHeader.text = LanguageManager.Instance.GetText("pg_gameover_touch").ToUpper();
			}
			return true;
		}

		_myProfile.ShowedInputTipLastTime = false;
		return false;
	}

	protected void SpawnConfetti() {
		// Snaps any attached TransformBistate to its in state before playing each emitter of the
		// current tier.
		foreach (ParticleSystem confetti in CurrentTier.ConfettiParticles) {
			var bistate = confetti.GetComponent<TransformBistate>();
			if (bistate != null) {
				bistate.SnapIn();
			}

			confetti.Play();
		}
	}

	protected Boolean EvaluateAndSetHeader() {
		var lm = LanguageManager.Instance;

		// The cheapest next upgrade across all powerups, priced at the player's current level of
		// each. It starts at int.MaxValue so the first powerup always sets it.
		int minUpgradePrice = int.MaxValue;
		foreach (var pdata in ScriptableDatabase<PowerupDatabase>.Instance.Powerups) {
			minUpgradePrice = Mathf.Min(
				minUpgradePrice,
				pdata.GetCoinCostForLevel(PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel(pdata.UpgradeId)));
		}

		// You can afford to buy an upgrade but dont have any!
		_showHand = false;
		// Applies only when the balance covers that price and the lowest common upgrade level is
		// 0.
		if (_myProfile.CoinBalance >= minUpgradePrice && PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.LowestCommonUpgradeLevel == 0) {
			_remindAboutPowerupsCounter++;
			// Shows on the 1st, 3rd, 5th... eligible game. On even counts the record checks below
			// decide the header.
			if (_remindAboutPowerupsCounter % 2 == 1) {
				TextHeader.text = lm.GetText("pg_visitshop");
				TextHeader.WordWrap(7f);
				TextHeader.Commit();
				_showHand = true;
				return true;
			}
		}

		// New highest floor
		if (_myProfile.AlltimeHighestFloor == _lastGameResults.Floor) {
			TextHeader.text = lm.GetText("pg_newhighestfloor").ToUpper();
			TextHeader.Commit();
			return true;
		}

		// New most coins
		if (_myProfile.AlltimeHighestCoins == _lastGameResults.CoinsCollected) {
			TextHeader.text = lm.GetText("pg_newmostcoins").ToUpper();
			TextHeader.Commit();
			return true;
		}

		return false;
	}

	protected void ShowHand() {
		HandAnimation.gameObject.SetActive(true);
		// TweenIn returns its duration, so the wobble starts 0.2s before the hand arrives.
		// Example: a 0.5s tween starts it after 0.3s.
		float tweenFinishIn = HandAnimation.TweenIn() - 0.2f;
		Invoke("AnimateHand", tweenFinishIn);
	}

	void AnimateHand() {
		_animateHand = 0.01f;
	}

	/// <summary>
	/// Alternates tween in and tween out, rescheduling itself after each tween's duration until
	/// _showHand is cleared or the hand is gone.
	/// </summary>
	void PlayHand() {
		if (HandAnimation == null || !_showHand) {
			HideHand();
		}
		else {
			float tweenDelay = 0f;
			if (handState) {
				tweenDelay = HandAnimation.TweenIn();
			}
			else {
				tweenDelay = HandAnimation.TweenOut();
			}
			handState = !handState;
			Invoke("PlayHand", tweenDelay);
		}
	}

	/// <summary>
	/// Stops the Update wobble and clears _showHand. Called on leave and on disable.
	/// </summary>
	void HideHand() {
		_showHand = false;
		_animateHand = 0;
		HandAnimation.TweenOut();
	}

	void Update() {
		// Each child moves along the diagonal 45 degrees from up, (-0.707, 0.707). The amplitude
		// is 1.2 units and the angular rate 7 rad/s, a period of about 0.9s.
		if (_animateHand > 0.0f) {
			foreach (Transform child in HandAnimation.transform) {
				Vector3 direction = Quaternion.AngleAxis(45f, Vector3.forward) * Vector3.up;
				child.localPosition = direction * (Mathf.Sin(-_animateHand * 7f) * 1.2f);
			}
			_animateHand += Time.deltaTime;
		}
	}

	/// <summary>
	/// Stops and clears the current tier's confetti, the count-up, popup, hand and banner.
	/// OnLeftState runs 0.06s after the slowest tween-out.
	/// </summary>
	public override void LeaveState() {
		foreach (ParticleSystem confetti in CurrentTier.ConfettiParticles) {
			confetti.Stop();
			confetti.Clear();
		}
		CoinsAnimation.Stop();
		MenuStateCollection.HidePopup();
		HideHand();

		if (LiveSettingsManager.Instance.ShowBannersInPostgameScreen) {
			AdManager.Instance.RemoveAd("postgame");
		}

		float tweenDelay = TweenOutBistates();
		Invoke("OnLeftState", tweenDelay + 0.06f);
	}

	void OnEnable() {
		// Subscriptions pair with the removals in OnDisable, so a re-enabled menu holds one
		// handler per button.
		ButtonMystuff.ButtonUpEvent += HandleButtonMystuffButtonUpEvent;
		ButtonPlayAgain.ButtonUpEvent += HandleButtonPlayAgainButtonUpEvent;
		ButtonQuit.ButtonUpEvent += HandleButtonQuitButtonUpEvent;
	}

	void OnDisable() {
		ButtonMystuff.ButtonUpEvent -= HandleButtonMystuffButtonUpEvent;
		ButtonPlayAgain.ButtonUpEvent -= HandleButtonPlayAgainButtonUpEvent;
		ButtonQuit.ButtonUpEvent -= HandleButtonQuitButtonUpEvent;
		HideHand();
	}

	void HandleButtonPlayAgainButtonUpEvent(tk2dButton source) {
		// Taps during a state transition are ignored.
		if (MenuStateCollection.IsSwitchingStates) return;

		// The next game's layout is created before any ad, so it is ready when the switch happens.
		GameContext.NextGameParameters = new GameParameters(GameContext.CreateTowerLayout());

		if (PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel >= InterstitialsMinimumLevel) {
			var settings = EVDAFEN.LiveSettingsManager.Instance;

			if (PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled && settings.IsLiveVersion) {
				OfferWallManager.Instance.ShowFeaturedOfferEveryXTimes(settings.FeaturedOffers_PlayAgain.First, settings.FeaturedOffers_PlayAgain.Interval, "PostGame_PlayAgain");
			}

			// The switch and sound run inside the ad callback, after AdManager finishes.
			AdManager.Instance.ShowAdEveryXTimes(settings.Interstitials_PlayAgain.First, settings.Interstitials_PlayAgain.Interval, "PostGame_PlayAgain", AdManager.AdType.Interstitial, 0, () => {
				MenuStateCollection.SwitchToState("BoosterSelect", null);
				Audio.Play("playagain", PlayAgainSound);
			});
		}
		else {
			MenuStateCollection.SwitchToState("BoosterSelect", null);
			Audio.Play("playagain", PlayAgainSound);
		}
	}

	void HandleButtonQuitButtonUpEvent(tk2dButton source) {
		if (MenuStateCollection.IsSwitchingStates) return;

		// Same level gate as Play Again, using the menu-side offer and ad settings, and returning
		// to Start.
		if (PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel >= InterstitialsMinimumLevel) {
			var settings = LiveSettingsManager.Instance;

			if (PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled && settings.IsLiveVersion) {
				OfferWallManager.Instance.ShowFeaturedOfferEveryXTimes(settings.FeaturedOffers_Menu.First, settings.FeaturedOffers_Menu.Interval, "PostGame_Quit");
			}

			AdManager.Instance.ShowAdEveryXTimes(settings.Interstitials_Menu.First, settings.Interstitials_Menu.Interval, "PostGame_Quit", AdManager.AdType.Interstitial, 0, () => {
				MenuStateCollection.SwitchToState("Start", null);
			});
		}
		else {
			MenuStateCollection.SwitchToState("Start", null);
		}
	}

	void HandleButtonMystuffButtonUpEvent(tk2dButton source) {
		if (MenuStateCollection.IsSwitchingStates) return;

		// With the badge due, opens tab 3 with the free-coins hint. Otherwise it tells MyStuff
		// whether to show the powerup hint hands.
		if (ShouldShowFreeCoinsBadge) {
			MenuStateCollection.SwitchToState("MyStuff", new MyStuffMenuState.Parameters {
				StartingTab = 3,
				ShowFreeCoinsHint = true,
			});

		}
		else {
			MenuStateCollection.SwitchToState("MyStuff", new MyStuffMenuState.Parameters {
				ShowPowerupHintHands = _showHand,
			});
		}
	}

	void OnFacebookButton() {
		var lm = LanguageManager.Instance;

		// Opens a share dialog titled with the run's floor, then logs ShareFacebook with the floor
		// bucket and standard parameters.
		FacebookManager.Instance.ShowPostDialog(
			lm.GetText("fb_share_title", _lastGameResults.Floor),
			lm.GetText("fb_share_caption"),
			lm.GetText("fb_share_msg"),
			"http://www.jumpgame.example",
			"http://www.jumpgame.example/game2/temple_icon_512.png"
			);

		var evtName = "ShareFacebook";
		Dictionary<string, string> eventData = new Dictionary<string, string>();
		eventData.Add("location", "Postgame");
		eventData.Add("native", "no");
		eventData.Add("floor", IcyTowerMetrics.SessionFloorsSegment(_lastGameResults.Floor).ToString());
		eventData.Add("screenshot", "no");

		IcyTowerMetrics.LogEvent(evtName, eventData, IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank);
	}

	void OnTwitterButton() {
		var lm = LanguageManager.Instance;

		var tweet = lm.GetText("tw_post_text", _lastGameResults.Floor);

		// Three paths: the native composer tweets directly; a supported but unusable composer
		// shows a login message; otherwise the player confirms the tweet text first.
		if (TwitterManager.Instance.IsNativeComposerSupported) {
			if (TwitterManager.Instance.CanUseNativeComposer) {
				TwitterManager.Instance.Tweet(tweet);

				var evtName = "ShareTwitter";
				Dictionary<string, string> eventParameters = new Dictionary<string, string>();
				eventParameters.Add("location", "Postgame");
				eventParameters.Add("native", "yes");
				eventParameters.Add("floor", IcyTowerMetrics.SessionFloorsSegment(_lastGameResults.Floor).ToString());
				eventParameters.Add("screenshot", "no");
				IcyTowerMetrics.LogEvent(evtName, eventParameters, IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank);
			}
			else {
				PopupManager.Instance.ShowMessageWithButton(
					lm.GetText("tw_plzlogin_title"),
					lm.GetText("tw_plzlogin_msg"),
					lm.GetText("gn_ok"), null
					);
			}
		}
		else {
			PopupManager.Instance.ShowMessageWithButtons(
				lm.GetText("pg_twitter_ask"),
				tweet,
				lm.GetText("gn_yes"),
				lm.GetText("gn_no"),
				(int btn) => {
					// Button 0 is the yes button, so only a yes tweets and logs.
					if (btn == 0) {
						TwitterManager.Instance.Tweet(tweet);
						var evtName = "ShareTwitter";
						Dictionary<string, string> eventParameters = new Dictionary<string, string>();
						eventParameters.Add("location", "Postgame");
						eventParameters.Add("native", "no");
						eventParameters.Add("floor", IcyTowerMetrics.SessionFloorsSegment(_lastGameResults.Floor).ToString());
						eventParameters.Add("screenshot", "no");
						IcyTowerMetrics.LogEvent(evtName, eventParameters, IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Rank);
					}
				}
				);
		}
	}

	void OnBuyDoubleCoins() {
		MenuStateCollection.ShowPopup("CoinDoubler", new CoinDoublerTeaserPopup.Parameters {
			OnHidden = () => {
				// Only a completed purchase changes anything. The coins label then shows the run
				// doubled, e.g. 150 becomes 300, and the teaser leaves.
				if (PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentDoubleCoinUnlock) {
					DoubleCoinsTeaser.TweenOut();
					TextCoins.text = TextUtility.FormatInteger(_lastGameResults.CoinsCollected * 2);
					TextCoins.Commit();
				}
			}
		});
	}

	void OnBuyStartFloor() {
		MenuStateCollection.ShowPopup("StartFloor", new StartFloorTeaserPopup.Parameters {
			OnHidden = () => {
				// The teaser leaves only when the start-floor unlock is now owned.
				if (PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentHigherStartFloorUnlock) {
					StartFloorTeaser.TweenOut();
				}
			}
		});
	}

	protected override void OnBack() {
		// Back behaves exactly like the Quit button, including the transition guard and ad gate.
		HandleButtonQuitButtonUpEvent(null);
	}
}
