using System.Collections;
using UnityEngine;

/// <summary>
/// The shop menu state ("MyStuff"): the tabbed container with its shop pages; back goes to "Start".
/// </summary>
public class MyStuffMenuState : MenuState
{
	public class Parameters
	{
		public int StartingTab;
		public bool ShowFreeCoinsHint;
		public bool ShowPowerupHintHands;
	}

	public TabbedContainer TabbedContainer;

	/// <summary>
	/// The parameters the state was last entered with.
	/// </summary>
	public static Parameters ActiveParameters { get; private set; }

	protected override void EnterState(object pExtraParameter)
	{
		ActiveParameters = pExtraParameter as Parameters ?? new Parameters();
		WantsCoinCounter = true;

		StartCoroutine(ShowStartingTab());
		Invoke("OnEnteredState", TweenInBistates());
	}

	// A frame later: the state's object was inactive until now, so its container and pages start first.
	private IEnumerator ShowStartingTab()
	{
		yield return null;

		// Another tab is switched to as a tab press would; else the shown page is told it is shown again.
		int tab = Mathf.Clamp(ActiveParameters.StartingTab, 0, TabbedContainer.TabPages.Length - 1);
		if (TabbedContainer.TabStrip.ActiveTabIndex != tab)
		{
			TabbedContainer.TabStrip.ActiveTabIndex = tab;
		}
		else
		{
			TabbedContainer.OnShow();
		}

		CoinsTabPage coinsPage = TabbedContainer.GetPageAtIndex(tab) as CoinsTabPage;
		if (ActiveParameters.ShowFreeCoinsHint && coinsPage != null)
		{
			coinsPage.FocusFreeCoins();
		}
	}

	public override void LeaveState()
	{
		TabbedContainer.OnHide();
		Invoke("OnLeftState", TweenOutBistates());
	}

	protected void OnBackButton()
	{
		if (MenuStateCollection.IsSwitchingStates)
		{
			return;
		}
		MenuStateCollection.SwitchToState("Start");
	}

	protected override void OnBack()
	{
		OnBackButton();
	}
}
