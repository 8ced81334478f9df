/*
 * Shows one stunt in a list, with its name, remaining count, icon and "new" marker, and slides it
 * with the TransformBistate on the same object. Awake records the tween's out position and a
 * mirrored one on the far side of the in position. After TweenIn ends, the mirrored out position
 * is swapped in, so TweenOut leaves through the opposite side. When TweenOut ends, the original is
 * restored and the item snaps back out. Assigning a null stunt hides the object.
 */
using System;
using UnityEngine;

public class StuntListItem : MonoBehaviour
{
	public tk2dTextMesh Text;
	public tk2dTextMesh NewText;
	
	public tk2dSprite Icon;
	
	public ParticleSystem NewSparkle;
	
	private TransformBistate _tween;
	private Vector3 _originalTweenOutPosition;
	private Vector3 _TweenOutPosition;
	
	private Stunt _stunt;
	private bool _originalTweenIsManual;
	
	public float WordWrapWidth = 9.0f;
		
	public Stunt Stunt
	{
		get
		{
			return _stunt;
		}
		set
		{
			SetStunt(value);	
		}
	}
	
	private void Awake()
	{		
		_originalTweenOutPosition = Tween.OutState.Position;
		// For example, with the in position at (0,0,0) and the out position at (10,0,0), diff is
		// (10,0,0) and the mirrored out position is (-10,0,0).
		Vector3 diff = (Tween.GetOutState().Position - Tween.GetInState().Position);
		
		 _TweenOutPosition = Tween.GetInState().Position - diff;
	
		_originalTweenIsManual = Tween.ManualControl;
	}
	
	public TransformBistate Tween
	{
		get
		{
			if (_tween == null)
			{
				// The component is fetched on first use, which is Awake.
				_tween = GetComponent<TransformBistate> ();
			}
			return _tween;
		}
	}


	/// <summary>
	/// With no stunt this returns 0 and plays no tween. Otherwise it returns the tween length so
	/// callers can time what comes next.
	/// </summary>
	public float TweenIn()
	{
		if (_stunt == null)
			return 0.0f;
						
		float tweenLength = Tween.TweenIn();
		
		// Invoke finds the method by its string name, so renaming SetOutPosition stops this call.
		Invoke ("SetOutPosition", tweenLength);
		
		return tweenLength;
	}
	
	public float TweenOut()
	{
		if (_stunt == null)
			return 0.0f;		
				
		float tweenLength = Tween.TweenOut();
		
		Invoke ("SetOriginalOutPosition", tweenLength);
		
		return tweenLength;
	}
	
	private void SetOutPosition()
	{
		Tween.OutState.Position = _TweenOutPosition;
		Tween.ApplyChanges(); // The out tween is definitely finished at this point, so it doesn't matter what transform we're at
	}
	
	private void SetOriginalOutPosition()
	{	
		Tween.OutState.Position = _originalTweenOutPosition;
		Tween.ApplyChanges();
		Tween.SnapOut();
	}
	
	public void SpawnNewSparkles()
	{
		if (IsNewTextVisible && NewSparkle != null)
		{
			NewSparkle.Play();
		}
	}
	public bool IsNewTextVisible
	{
		get
		{
			// Reports false when NewText is not assigned.
			return NewText != null ? NewText.gameObject.activeInHierarchy : false;
		}
		set
		{
			if (NewText != null)
			{
				NewText.gameObject.SetActive (value);
			}
		}
	}
	
	public void SetStunt(Stunt pStunt)
	{
		_stunt = pStunt;
		
		
		if (_stunt == null)
		{
			gameObject.SetActive(false);
			// Manual control plus SnapOut holds a hidden item at its out state. The non-null path
			// restores the original ManualControl setting.
			Tween.ManualControl = true;
			Tween.SnapOut();
			return;
		}

		gameObject.SetActive(true);
		Tween.ManualControl = _originalTweenIsManual;
		
		string name = string.Empty;
		
		if (!string.IsNullOrEmpty(_stunt.NameStringId))
		{
			name = _stunt.GetFormattedName();
		}
		else
		{
			name = _stunt.Id;
		}
		
		// The "left to go" suffix is added only to stunts that are not completed and have more
		// than zero remaining.
		if (!_stunt.IsCompleted && _stunt.Remaining > 0)
		{
			name += EVDAFEN.LanguageManager.Instance.GetText("st_g_lefttogo",_stunt.Remaining);	
		}
		
		Text.text = name.ToUpper();
		
		// The text is wrapped before Commit so the committed mesh holds the wrapped text.
		EVDAFEN.tk2dExtensions.WordWrap(Text, WordWrapWidth);
		Text.Commit();
		Icon.spriteId = Icon.GetSpriteIdByName(_stunt.GetRealIconId());
		IsNewTextVisible = _stunt.IsNew;
	}
}
