using UnityEngine;

/// <summary>
/// One state of the menus, driven by name by its MenuStateCollection: entering tweens its bistates in,
/// leaving tweens them out, and the device back key goes to OnBack.
/// </summary>
public class MenuState : MonoBehaviour
{
	public MenuStateCollection MenuStateCollection;

	/// <summary>
	/// Whether the coin counter is shown while this state is active.
	/// </summary>
	public bool WantsCoinCounter { get; set; }

	public bool IsActiveState
	{
		get
		{
			return MenuStateCollection != null && MenuStateCollection.ActiveState == this;
		}
	}

	/// <summary>
	/// Whether an interstitial ad may be shown when the application resumes while this state is active.
	/// </summary>
	public bool AllowUnpauseInterstitials { get; protected set; }

	protected virtual void Start()
	{
	}

	protected virtual void LateUpdate()
	{
	}

	/// <summary>
	/// Called by the collection when the state becomes active; the state calls OnEnteredState once it is in.
	/// </summary>
	protected virtual void EnterState(object pExtraParameter)
	{
		Invoke("OnEnteredState", TweenInBistates());
	}

	/// <summary>
	/// Called by the collection when the state is left; the state calls OnLeftState once it is out.
	/// </summary>
	public virtual void LeaveState()
	{
		Invoke("OnLeftState", TweenOutBistates());
	}

	protected virtual void OnBack()
	{
	}

	protected void OnEnteredState()
	{
		MenuStateCollection.OnStateEntered(this);
	}

	protected void OnLeftState()
	{
		MenuStateCollection.OnStateLeft(this);
	}

	/// <summary>
	/// Tweens this state's bistates in; returns the time until they are all in.
	/// </summary>
	protected float TweenInBistates()
	{
		float time = 0f;
		foreach (TransformBistate bistate in GetComponentsInChildren<TransformBistate>())
		{
			if (!bistate.ManualControl)
			{
				time = Mathf.Max(time, bistate.TweenIn());
			}
		}
		return time;
	}

	/// <summary>
	/// Tweens this state's bistates out; returns the time until they are all out.
	/// </summary>
	protected float TweenOutBistates()
	{
		float time = 0f;
		foreach (TransformBistate bistate in GetComponentsInChildren<TransformBistate>())
		{
			if (!bistate.ManualControl)
			{
				time = Mathf.Max(time, bistate.TweenOut());
			}
		}
		return time;
	}

	internal void Enter(object pExtraParameter)
	{
		EnterState(pExtraParameter);
	}

	internal void HandleBackKey()
	{
		OnBack();
	}
}
