using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state machine of the menus: owns the MenuStates (found by their state names), switches between
/// them and shows one popup state over the active one. Extra parameters reach MenuState.EnterState.
/// After the scene's first frame a state's object is active only while the state is shown.
/// </summary>
public class MenuStateCollection : MonoBehaviour
{
	private readonly Dictionary<string, MenuState> _states = new Dictionary<string, MenuState>();

	// The state that is leaving, and the one to enter once it has left (null: none, as after ExitState).
	private MenuState _leavingState;
	private MenuState _nextState;
	private object _nextParameter;
	private MenuState _enteringState;
	private bool _statesAsleep;

	public MenuState ActiveState { get; private set; }

	public MenuState ActivePopup { get; private set; }

	public bool IsSwitchingStates { get; private set; }

	protected void Awake()
	{
		foreach (Transform child in transform)
		{
			MenuState state = child.GetComponent<MenuState>();
			if (state != null)
			{
				_states[child.name] = state;
			}
		}
	}

	protected void Update()
	{
		// The states wake with the scene (Awake, OnEnable, Start); after that only the shown ones stay active.
		if (!_statesAsleep)
		{
			_statesAsleep = true;
			foreach (MenuState state in _states.Values)
			{
				if (state != ActiveState && state != ActivePopup && state != _leavingState)
				{
					state.gameObject.SetActive(false);
				}
			}
		}

		// The device back key goes to the popup if one is shown, else to the state.
		if (Input.GetKeyDown(KeyCode.Escape) && !IsSwitchingStates)
		{
			MenuState target = ActivePopup != null ? ActivePopup : ActiveState;
			if (target != null)
			{
				target.HandleBackKey();
			}
		}
	}

	public void SwitchToState(string pStateName)
	{
		SwitchToState(pStateName, null);
	}

	public void SwitchToState(string pStateName, object pExtraParameter)
	{
		MenuState next;
		if (!_states.TryGetValue(pStateName, out next))
		{
			Debug.LogError("Menu: no state " + pStateName);
			return;
		}
		Debug.Log("Menu: " + (ActiveState != null ? ActiveState.name : "none") + " -> " + pStateName);
		Leave(next, pExtraParameter);
	}

	/// <summary>
	/// Leaves the active state without entering another.
	/// </summary>
	public void ExitState()
	{
		Debug.Log("Menu: " + (ActiveState != null ? ActiveState.name : "none") + " -> none");
		Leave(null, null);
	}

	public void ShowPopup(string pPopupName, object pExtraParameter)
	{
		MenuState popup;
		if (!_states.TryGetValue(pPopupName, out popup))
		{
			Debug.LogError("Menu: no popup " + pPopupName);
			return;
		}
		HidePopup();
		Debug.Log("Menu: popup " + pPopupName);
		ActivePopup = popup;
		popup.gameObject.SetActive(true);
		popup.Enter(pExtraParameter);
	}

	public void HidePopup()
	{
		MenuState popup = ActivePopup;
		if (popup != null)
		{
			ActivePopup = null;
			popup.LeaveState();
		}
	}

	internal void OnStateEntered(MenuState pState)
	{
		if (pState == _enteringState)
		{
			_enteringState = null;
			IsSwitchingStates = false;
		}
	}

	internal void OnStateLeft(MenuState pState)
	{
		if (pState != ActiveState && pState != ActivePopup)
		{
			pState.gameObject.SetActive(false);
		}
		if (pState == _leavingState)
		{
			_leavingState = null;
			Enter(_nextState, _nextParameter);
		}
	}

	// Leaves the active state (unless it is leaving already); pNext enters once it has left.
	private void Leave(MenuState pNext, object pExtraParameter)
	{
		_nextState = pNext;
		_nextParameter = pExtraParameter;
		IsSwitchingStates = true;
		if (_leavingState != null)
		{
			return;
		}
		HidePopup();
		if (ActiveState == null)
		{
			Enter(_nextState, _nextParameter);
			return;
		}
		_leavingState = ActiveState;
		_enteringState = null;
		ActiveState = null;
		_leavingState.BroadcastMessage("LeavingMenuState", SendMessageOptions.DontRequireReceiver);
		_leavingState.LeaveState();
	}

	private void Enter(MenuState pState, object pExtraParameter)
	{
		_nextState = null;
		_nextParameter = null;
		ActiveState = pState;
		_enteringState = pState;
		IsSwitchingStates = pState != null;
		if (pState != null)
		{
			pState.gameObject.SetActive(true);
			pState.BroadcastMessage("EnteringMenuState", SendMessageOptions.DontRequireReceiver);
			pState.Enter(pExtraParameter);
		}
	}
}
