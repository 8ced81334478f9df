using System;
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
		throw new NotImplementedException("issue #4");
	}

	protected virtual void LateUpdate()
	{
		throw new NotImplementedException("issue #4");
	}

	protected virtual void EnterState(object pExtraParameter)
	{
		throw new NotImplementedException("issue #4");
	}

	public virtual void LeaveState()
	{
		throw new NotImplementedException("issue #4");
	}

	protected virtual void OnBack()
	{
		throw new NotImplementedException("issue #4");
	}

	protected void OnEnteredState()
	{
		throw new NotImplementedException("issue #4");
	}

	protected void OnLeftState()
	{
		throw new NotImplementedException("issue #4");
	}

	/// <summary>
	/// Tweens this state's bistates in; returns the time until they are all in.
	/// </summary>
	protected float TweenInBistates()
	{
		throw new NotImplementedException("issue #4");
	}

	/// <summary>
	/// Tweens this state's bistates out; returns the time until they are all out.
	/// </summary>
	protected float TweenOutBistates()
	{
		throw new NotImplementedException("issue #4");
	}
}
