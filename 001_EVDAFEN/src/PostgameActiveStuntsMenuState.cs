/*
 * Fills the list of active stunts after a game and staggers each row's slide-in. It plays a
 * squash-and-stretch on new stunts, then sparkles them and plays an announcement sound. Rows come
 * from the StuntListItem children found in Awake, and surplus rows are cleared. Timing is driven
 * by Invoke calls that EnterState schedules from the accumulated delays. Continue, or Back, saves
 * profiles and moves to the next state carried in the PostGameParameters.
 */
using EVDAFEN;
using System;
using System.Collections;
using UnityEngine;

public class PostgameActiveStuntsMenuState : MenuState
{
	/// <summary>
	/// Starting delay before the first row's slide-in. Each row adds InbetweenTweenDelay, and the
	/// first new stunt adds NewExtraTweenDelay once more.
	/// </summary>
	protected const float BaseTweenDelay = 0.3f;
	protected const float InbetweenTweenDelay = 0.15f;
	protected const float NewExtraTweenDelay = 0.3f;

	public StuntManager	StuntManager;
	public AudioClip	NewStuntsAnnounceSoundEffect;
	public AudioClip	SlideInSoundEffect;
	
	public TransformBistate	ContinueButton;

	/// <summary>
	/// Fixed pool of row widgets. Its length caps how many stunts can be shown.
	/// </summary>
	protected StuntListItem[] _stuntListItems;

	protected PostGameParameters	_postgameParameter;
	
	protected void Awake()
	{
		_stuntListItems = GetComponentsInChildren<StuntListItem>();
	}

	protected override void EnterState( object pExtraParameter )
	{
		// A direct cast, so a parameter of any other type throws here.
		_postgameParameter = (PostGameParameters)pExtraParameter;

		float lastNewItemTime = 0f;

		int curListIndex = 0;

		float nextTimeBonus = BaseTweenDelay;

		bool firstNewStunt = true;

		foreach( Stunt stunt in StuntManager.ActiveStunts )
		{
			// Stops filling rows once the pool is exhausted, after logging the ids of every active
			// stunt.
			if ( curListIndex >= _stuntListItems.Length )
			{
				Debug.LogWarning( "You have too many stunts!" );
				foreach ( Stunt badstunt in StuntManager.ActiveStunts )
				{
					Debug.LogWarning( " -- " + badstunt.Id);
				}
				break;
			}

			_stuntListItems[curListIndex].SetStunt( stunt );

			// Example: base 0.3, an old stunt gets 0.45, and the first new stunt after it gets
			// 0.45 + 0.15 + 0.3 = 0.9. A second new stunt gets 1.05.
			if ( stunt.IsNew )
			{
				nextTimeBonus += InbetweenTweenDelay;

				if ( firstNewStunt )
				{
					nextTimeBonus += NewExtraTweenDelay;
					firstNewStunt = false;
				}
			}
			else
			{
				nextTimeBonus += InbetweenTweenDelay;
			}
			// The accumulated delay is written into the row's in-state. ApplyChanges must follow
			// before TweenIn uses it.
			_stuntListItems[curListIndex].Tween.GetInState().TransitionDelay = nextTimeBonus;

			_stuntListItems[curListIndex].Tween.ApplyChanges();
			_stuntListItems[curListIndex].Tween.TweenIn();
			
			if( stunt.IsNew ) {
				// Remembers the last new row's delay plus 0.5 s. With the example above that is
				// 1.55 s, which is when SparkleNewStunts runs.
				lastNewItemTime = nextTimeBonus + 0.5F;
				StartCoroutine(CoSquiggly( nextTimeBonus, _stuntListItems[curListIndex].Tween.InState, _stuntListItems[curListIndex].gameObject ));
			}
			

			++curListIndex;
		}
		
		// Rows past the last stunt are given null so they show nothing.
		for( ; curListIndex < _stuntListItems.Length; ++curListIndex )
		{
			_stuntListItems[curListIndex].SetStunt( null );
		}

		float delay = TweenInBistates();
		
		Invoke( "OnEnteredState", delay );

		// The continue button appears at a fifth of the later of the tween delay and the last
		// new-row time. For example, 1.55 × 0.2 = 0.31 s.
		Invoke( "ShowContinueButton", Mathf.Max( delay, lastNewItemTime ) * 0.2f );

		// When there are no new stunts, lastNewItemTime stays 0 and no sparkle is scheduled.
		if ( lastNewItemTime > 0f )
		{
			Invoke( "SparkleNewStunts", lastNewItemTime );
		}
	}

	void ShowContinueButton()
	{
		ContinueButton.TweenIn();
	}
	
	/// <summary>
	/// Squashes the row to 1.2 × 0.8 straight away, waits one frame and then the row's slide-in
	/// delay. It then runs three scale tweens one after another, taking 0.8 s in total and ending
	/// at scale 1.
	/// </summary>
	public IEnumerator CoSquiggly(float delay, TransformBistate.State pState, GameObject pGameObject )
	{
		Transform objTransform = pGameObject.transform;
		
		objTransform.localScale = new Vector3(1.2f, 0.8f, 1);

		yield return new WaitForSeconds( 0 );
		yield return new WaitForSeconds(delay);
		yield return new WaitForSeconds( LeftSquiggly( 0.1f, objTransform, new Vector3(0.75f, 1.25f, 1f), EaseType.CubicOut ) );
		yield return new WaitForSeconds( LeftSquiggly( 0.2f, objTransform, new Vector3(1.1f, 0.8f, 1f), EaseType.CubicIn ) );
		yield return new WaitForSeconds( LeftSquiggly( 0.5f, objTransform, new Vector3(1f, 1f, 1f), EaseType.ElasticInOut ) );
	}
	
	/// <summary>
	/// Starts a Go scale tween and returns its duration, so the caller can wait exactly that long
	/// before starting the next step.
	/// </summary>
	private static float LeftSquiggly( float pTime, Transform pTransform, Vector3 pScale, EaseType pEase )
	{
		Go.to( pTransform, pTime, new TweenConfig { easeType = pEase }.scale( pScale ) );
		return pTime;
	}
	
	public override void LeaveState()
	{
		Invoke( "OnLeftState", TweenOutBistates() );
		ContinueButton.TweenOut();
	}

	protected override void OnBack()
	{
		OnContinueButton();
	}

	void OnContinueButton()
	{
		PlayerProfileRegistry.Instance.SaveProfiles();

		// Falls back to "Postgame" when no next state is named. The same parameter object is
		// passed on.
		if ( !string.IsNullOrEmpty( _postgameParameter.NextState ) )
		{
			MenuStateCollection.SwitchToState( _postgameParameter.NextState, _postgameParameter );
		}
		else
		{
			MenuStateCollection.SwitchToState( "Postgame", _postgameParameter );
		}
	}

	/// <summary>
	/// Calls SpawnNewSparkles on every row, so it is up to each item whether it sparkles.
	/// </summary>
	protected void SparkleNewStunts()
	{
		foreach ( var stuntListItems in _stuntListItems )
		{
			stuntListItems.SpawnNewSparkles();
		}

		Audio.Play( NewStuntsAnnounceSoundEffect );
	}

	void RecompleteAllStunts()
	{
		var args = new PostGameParameters {
			Results = new GameResults {
				CoinsCollected = UnityEngine.Random.Range(100,600),
				Floor = UnityEngine.Random.Range(50,500)
			}
		};

		int completeCount = 3;
		foreach ( Stunt stunt in StuntManager.ActiveStunts )
		{
			if ( completeCount-- <= 0 ) break;
			stunt.IsCompleted = true;

			args.Results.CompletedStunts = true;
		}
		MenuStateCollection.SwitchToState( "StuntCashin", args );
	}
}
