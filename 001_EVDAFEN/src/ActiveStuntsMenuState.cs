/*
 * Shows the player's active stunts in a set number of list slots and routes its buttons to other
 * menu states. EnterState fills the slots from StuntManager.ActiveStunts, blanks the rest,
 * refreshes the rank display from the active profile and tweens in. The buyout handlers then read
 * back whichever stunt each slot holds, so the slot order set here decides which stunt a button
 * opens.
 */
using UnityEngine;

public class ActiveStuntsMenuState : MenuState
{
	public tk2dButton BackButton;
	public StuntManager StuntManager;
	private StuntListItem[] _stuntListItems;
	
	private void Awake()
	{
		// Slots are cached once, and their child order decides which stunt lands in which slot and
		// which buyout index maps to it.
		_stuntListItems = GetComponentsInChildren<StuntListItem>();
	}
	
	protected override void EnterState(object pExtraParameter)
	{
		Time.timeScale = 1.0f;
		gameObject.SetActive(true);
		
		int numberOfActiveStunts = 0;
		foreach (Stunt activeStunt in this.StuntManager.ActiveStunts)
		{
			// When there are more active stunts than slots, every active stunt id is logged and
			// only the first ones that fit are shown.
			if (numberOfActiveStunts >= _stuntListItems.Length)
			{
				Debug.LogWarning("You have too many stunts!");
				foreach (Stunt stunt in this.StuntManager.ActiveStunts)
				{
					Debug.LogWarning(" -- " + stunt.Id);
				}
				break;
			}
			
			_stuntListItems[numberOfActiveStunts].SetStunt(activeStunt);
			numberOfActiveStunts++;
		}
		
		// Leftover slots get null so a stunt from an earlier visit does not linger in them.
		for (int i = numberOfActiveStunts; i < _stuntListItems.Length; i++)
		{
			_stuntListItems[i].SetStunt(null);
		}
		
		var ppr = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;

		GetComponentInChildren<RankProgress>().SetTextFromLevel(ppr.PlayerLevel);
        GetComponentInChildren<RankProgress>().SetProgressFromPoints(ppr.StuntPoints, ppr.PlayerLevel);
		
		if (EVDAFEN.LiveSettingsManager.Instance.ShowBannersInPostgameScreen)
		{
			Debug.Log("removing banner");
			EVDAFEN.AdManager.Instance.RemoveAd("postgame");
		}

		this.Invoke("OnEnteredState", TweenInBistates());
	}
	
	public override void LeaveState()
	{
		this.Invoke("OnLeftState", TweenOutBistates());
	}

	private void OnEnable()
	{
		BackButton.GetComponent<tk2dButton>().ButtonUpEvent += OnBackButton;
	}
	
	private void OnDisable()
	{
		BackButton.GetComponent<tk2dButton>().ButtonUpEvent -= OnBackButton;
	}
	
	private void OnBackButton(tk2dButton source)
	{
		// Ignoring presses mid-switch keeps a second tap from starting another transition.
		if (MenuStateCollection.IsSwitchingStates)
			return;

		MenuStateCollection.SwitchToState("Start");
	}
	
	protected override void OnBack()
	{
		OnBackButton(null);
	}
	
	protected void OnBuyoutButton(int pButtonIdx)
	{
		// An empty slot passes a null stunt to the buyout state.
		MenuStateCollection.SwitchToState("BuyoutStunt", _stuntListItems[pButtonIdx].Stunt);
	}
	
	protected void OnBuyoutButton0()
	{
		OnBuyoutButton(0);
	}
	
	protected void OnBuyoutButton1()
	{
		OnBuyoutButton(1);
	}
	
	protected void OnBuyoutButton2()
	{
		OnBuyoutButton(2);
	}
}
