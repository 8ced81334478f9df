using System;
using UnityEngine;

/// <summary>
/// The state machine of the menus: owns the MenuStates (found by their state names), switches between
/// them and shows one popup state over the active one. Extra parameters reach MenuState.EnterState.
/// </summary>
public class MenuStateCollection : MonoBehaviour
{
	public MenuState ActiveState { get; private set; }

	public MenuState ActivePopup { get; private set; }

	public bool IsSwitchingStates { get; private set; }

	public void SwitchToState(string pStateName)
	{
		throw new NotImplementedException("issue #4");
	}

	public void SwitchToState(string pStateName, object pExtraParameter)
	{
		throw new NotImplementedException("issue #4");
	}

	public void ExitState()
	{
		throw new NotImplementedException("issue #4");
	}

	public void ShowPopup(string pPopupName, object pExtraParameter)
	{
		throw new NotImplementedException("issue #4");
	}

	public void HidePopup()
	{
		throw new NotImplementedException("issue #4");
	}
}
