/*
 * Both the shown price and the coins taken come from the Price property, which is recomputed from
 * the stunt database on each read. EnterState needs a Stunt as its parameter and fills the texts
 * from it before the base state entry runs.
 */
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The "BuyoutStunt" state: shows an active stunt and its price; buying it takes the coins,
/// completes the stunt as skipped and goes on to the stunt cash-in, which comes back to "ActiveStunts".
/// </summary>
public class BuyoutStuntMenuState : MenuState
{
	public StuntManager StuntManager;
	public TabbedContainer TabbedContainer;
	public tk2dTextMesh NameText;
	public tk2dTextMesh DescriptionText;
	public tk2dTextMesh PriceText;

	private Stunt _stunt;

	private int Price
	{
		get
		{
			StuntDatabase database = ScriptableDatabase<StuntDatabase>.Instance;
			// Base cost plus a cost per stunt point; e.g. a base of 10, 5 per point and a 3-point
			// stunt give 10 + 5 × 3 = 25 coins.
			return database.BuyoutCoinCostBase + database.BuyoutCoinCostPerPoint * _stunt.PointValue;
		}
	}

	protected override void EnterState(object pExtraParameter)
	{
		_stunt = pExtraParameter as Stunt;
		if (_stunt == null)
		{
			throw new System.ArgumentException("pExtraParameter must be a Stunt");
		}

		// A stunt with no name string id shows its Id instead, upper-cased like a formatted name.
		NameText.text = (string.IsNullOrEmpty(_stunt.NameStringId) ? _stunt.Id : _stunt.GetFormattedName()).ToUpper();
		NameText.Commit();
		DescriptionText.text = LanguageManager.Instance.GetText(_stunt.DescriptionStringId);
		DescriptionText.WordWrap(8f);
		DescriptionText.Commit();
		PriceText.text = LanguageManager.Instance.GetText("st_buyout_price", TextUtility.FormatInteger(Price));
		PriceText.WordWrap(8f);
		PriceText.Commit();

		base.EnterState(pExtraParameter);
	}

	void OnBuyButton()
	{
		// When the buy-coins hint is shown, nothing is bought and no coin is taken.
		if (MenuStateCollection.IsSwitchingStates || IAPManager.Instance.ShowBuyCoinsHint(Price, MenuStateCollection, TabbedContainer))
		{
			return;
		}

		PlayerProfileRegistry.Instance.ActiveProfile.TakeCoins(Price);
		_stunt.ForceComplete();
		StuntManager.SignalStuntSkipped(_stunt);
		// One save, after the coins are taken and the stunt is completed, stores both changes.
		PlayerProfileRegistry.Instance.SaveProfiles();

		// The cash-in gets results flagged as having completed stunts and returns to
		// "ActiveStunts" afterwards.
		MenuStateCollection.SwitchToState("StuntCashin", new PostGameParameters {
			Results = new GameResults { CompletedStunts = true },
			NextState = "ActiveStunts"
		});
	}

	void OnCancelButton()
	{
		if (MenuStateCollection.IsSwitchingStates)
		{
			return;
		}

		MenuStateCollection.SwitchToState("ActiveStunts");
	}

	protected override void OnBack()
	{
		OnCancelButton();
	}
}
