/*
 * Runs the level-up or rank-up screen. It shows the title, rank and overflow level, then rains
 * coins while a counter ticks up to the reward. A chain of Invoke calls from EnterState and
 * OnBeginCoinRain sets the order: start the rain, start the count, stop the rain, sparkle, then
 * show the continue button. Update reads _beginTime, which BeginCoinCount sets, to animate the
 * counter and the pitch-rising tick sounds. Every timing is scaled by the static SpeedMultiplier.
 * On continue, players below level 4 first get an unlock popup.
 */
using EVDAFEN;
using System;
using UnityEngine;

public class PostgameLevelupMenuState : MenuState
{
	public float CoinRainDuration = 3.0f;
	public float ShineRotateSpeed = 0.2f;

	/// <summary>
	/// Scales most of the timings below. For example, the 1.5 s coin-rain start becomes 0.975 s.
	/// </summary>
	public static float SpeedMultiplier = 0.65f;

	public Sun		Shine;
	
	public tk2dTextMesh		Title;
	public tk2dTextMesh		Rank;
	public tk2dTextMesh		Level;
	
	public tk2dTextMesh		CoinValue;
	public Transform		CoinValueContainer;
	
	public ParticleSystem	CoinRain;
	public ParticleSystem	FinishingSparkle;
	public TransformBistate	ContinueButton;

	public tk2dSpriteCollectionData	PopupIconSpriteCollectionData;

	public AudioClip		AppearSoundEffect;
	public AudioClip		AppearSoundEffectExtra;
	public AudioClip		CashSoundEffect;
	public AudioClip[]		TickupSoundEffects;
	public float			TickupSoundInterval;

	protected PostGameParameters _postgameParameter;

	protected float _beginTime;
	/// <summary>
	/// Starts at 1 so the first tick sound plays on the first counting frame, whenever the scaled
	/// interval is 1 s or less.
	/// </summary>
	protected float _timeSinceTickupSound = 1f;
	
	void Awake()
	{
		CoinRain.enableEmission = false;
	}

	protected override void EnterState( object pExtraParameter )
	{
		// Unlike the other postgame states, a wrong parameter type throws a descriptive
		// ArgumentException.
		if ( pExtraParameter is PostGameParameters )
		{
			_postgameParameter = (PostGameParameters)pExtraParameter;
		} else {
			throw new ArgumentException("pExtraParameter must be of type PostGameParameters");
		}
		
		// Writes the full reward first so TextLineWidth measures the final width, then resets the
		// text to "0" below.
		CoinValue.text = _postgameParameter.LevelupCoinsRewarded.ToString();
		CoinValue.Commit();
		
		TransformBistate transform = CoinValueContainer.GetComponent<TransformBistate>();
		
		TransformBistate.State inState = transform.InState;
		TransformBistate.State outState = transform.OutState;
		
		// Example: a width of 4 gives −(5.5 / 2) + 4 = 1.25. The in and out positions are both set
		// to this, so the container does not move when tweened.
		float x = -((CoinValue.TextLineWidth + 1.5f) / 2) + CoinValue.TextLineWidth;
		
		inState.Position = outState.Position = new Vector3( x, CoinValueContainer.localPosition.y, CoinValueContainer.localPosition.z );
		
		transform.ApplyChanges();
		
		CoinValue.text = "0";
		CoinValue.Commit();

		float delay = TweenInBistates();
		
		// Zero means counting has not started. Update keeps showing 0 until BeginCoinCount sets
		// the time.
		_beginTime = 0;
		Invoke( "OnEnteredState", delay );
		Invoke( "OnBeginCoinRain", 1.5f * SpeedMultiplier );
		
		LanguageManager lm = LanguageManager.Instance;

		PlayerProfile activeProfile = PlayerProfileRegistry.Instance.ActiveProfile;
		
		if ( _postgameParameter.RankedUp )
		{
			Title.text = lm.GetText( "pl_rankup" ).ToUpper();
		}
		else
		{
			Title.text = lm.GetText( "pl_levelup", activeProfile.PlayerLevel + 1 ).ToUpper();
		}
		Title.Commit();
		
		// Beyond the last rank entry, a level label is shown. For example, with 20 ranks and level
		// 20 it shows level 20 − 20 + 2 = 2.
		if ( activeProfile.PlayerLevel >= ScriptableDatabase<RankDatabase>.Instance.Levels.Length )
		{
			Level.renderer.enabled = true;
			Level.text = lm.GetText( "ps_level", activeProfile.PlayerLevel - ScriptableDatabase<RankDatabase>.Instance.Levels.Length + 2 ).ToUpper();
			Level.Commit();
		}
		else
		{
			Level.renderer.enabled = false;
		}
		
		// Rank name is upper-cased and wrapped by StringUtility.WordWrap with a width of 12.
		Rank.text = StringUtility.WordWrap( lm.GetText( ScriptableDatabase<RankDatabase>.Instance.GetLevelRankStringId( activeProfile.PlayerLevel ) ).ToUpper(), 12 );
		Rank.Commit();

		Audio.Play( "appear", AppearSoundEffect );
		Audio.Play( "appear2", AppearSoundEffectExtra );

		if ( Shine != null )
		{
			Shine.FadeOut( 0.0f );
			Shine.FadeIn( 0.5f * SpeedMultiplier, 0.5f * SpeedMultiplier );
		}
	}
	
	public override void LeaveState()
	{
		if ( Shine != null )
		{
			Shine.FadeOut( 0.3f * SpeedMultiplier );
		}
		
		Invoke( "OnLeftState", TweenOutBistates() + 0.1f );
	}
	
	protected void Update()
	{
		if ( _beginTime <= 0f )
		{
			SetCoinValue( 0 );
			return;
		}

		// Example: a duration of 3 × 0.65 = 1.95 s and a reward of 1000. At 0.975 s, t = 0.5 and
		// the counter shows 500.
		float t = Mathf.Clamp( (Time.time - _beginTime) / (CoinRainDuration * SpeedMultiplier), 0f, 1f );
		
		int coinvalue = (int)( _postgameParameter.LevelupCoinsRewarded * t );
		
		SetCoinValue( coinvalue );

		if ( TickupSoundEffects.Length > 0 && t < 1f )
		{
			_timeSinceTickupSound += Time.deltaTime;
			if ( _timeSinceTickupSound >= TickupSoundInterval * SpeedMultiplier )
			{
				_timeSinceTickupSound -= TickupSoundInterval * SpeedMultiplier;
				AudioUnit au = Audio.PlayRandom( TickupSoundEffects );
				if ( au != null )
				{
					// Pitch rises with progress, from 0.5 to 1.3. At t = 0.5 it is 0.9.
					au.Pitch = 0.5f + t * 0.8f;
				}
			}
		}
	}

	/// <summary>
	/// Times are measured from this call. With the defaults: count starts at 0.65 s, rain stops at
	/// 1.82 s, continue shows at 2.6 s and the sparkle plays at 2.65 s. Only the sparkle's 0.7 s is
	/// not scaled.
	/// </summary>
	void OnBeginCoinRain()
	{
		CoinRain.enableEmission = true;
		Invoke( "BeginCoinCount", 1.0f * SpeedMultiplier );
		
		Invoke( "StopCoinRain", 2.8f * SpeedMultiplier );
		
		Invoke( "FinishSparkle", 0.7f + CoinRainDuration * SpeedMultiplier );
		
		Invoke( "OnCoinRainFinished", ( CoinRainDuration + 1.0f ) * SpeedMultiplier );
	}

	void BeginCoinCount()
	{
		_beginTime = Time.time;
	}
	
	void SetCoinValue( int pCoins )
	{
		string value = pCoins.FormatInteger();
		// Skips Commit when the formatted text is unchanged, which avoids rebuilding the mesh
		// every frame.
		if ( CoinValue.text == value )
		{
			return;
		}

		CoinValue.text = value;
		CoinValue.Commit();
	}
	
	protected void StopCoinRain()
	{
		CoinRain.enableEmission = false;
	}
	
	protected void OnCoinRainFinished()
	{
		ContinueButton.TweenIn();
	}
	
	protected void FinishSparkle()
	{
		if ( FinishingSparkle != null )
		{
			FinishingSparkle.Play();
		}
		TweenCompat.PunchScale( CoinValueContainer, Vector3.one * 0.75f, 0.6f );

		Audio.Play( "cash", CashSoundEffect );
	}
	
	protected void OnContinueButton()
	{
		if ( MenuStateCollection.IsSwitchingStates ) return;
		
		ContinueButton.TweenOut();
		
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

		// Levels below 4 show an unlock message before moving on. The text key is built from the
		// next level.
		bool firstlevel = ( profile.PlayerLevel < 4 );

		if ( firstlevel )
		{
			// The callback ignores which button was pressed and always moves to
			// PostgameActiveStunts. MessagePopup then hides itself.
			MessagePopup.Parameters popupParams = MessagePopup.Parameters.MakeMessage( LanguageManager.Instance.GetText( "pg_unlocks_at_level_" + (profile.PlayerLevel + 1) ), (button) => {
				MenuStateCollection.SwitchToState( "PostgameActiveStunts", _postgameParameter );
				return true;
			});
			popupParams.IconCollection = PopupIconSpriteCollectionData;
			// Only levels 1 to 3 get an icon. For any other level IconName stays null, and
			// MessagePopup hides the icon.
			switch ( profile.PlayerLevel )
			{
				case 1:
					popupParams.IconName = "eg_icecubes";
					break;
				case 2:
					popupParams.IconName = "eg_coin_3";
					break;
				case 3:
					popupParams.IconName = "eg_booster_slowertower";
					break;
			}
			
			popupParams.IconScale = 0.75F;
			
			MenuStateCollection.ShowPopup( "Message", popupParams );
		} else {
			MenuStateCollection.SwitchToState( "PostgameActiveStunts", _postgameParameter );
		}
	}

	protected override void OnBack()
	{
		OnContinueButton();
	}
}
