using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The "BoosterSelect" state before a round: one BoosterSelectButton per booster offered before the game
/// (free, in stock, or for its price), made from ButtonTemplate; its child "Name" shows the booster's name.
/// Selected boosters are enabled in the next game's parameters; playing takes each from stock or pays its
/// price (not enough coins: the buy-coins hint), prepares the game if needed and switches to "Game".
/// </summary>
public class BoosterSelectMenuState : MenuState
{
	public GameContext GameContext;
	public TabbedContainer TabbedContainer;
	public BoosterSelectButton ButtonTemplate;

	private readonly List<BoosterSelectButton> _buttons = new List<BoosterSelectButton>();
	private readonly List<tk2dTextMesh> _labels = new List<tk2dTextMesh>();

	protected override void EnterState(object pExtraParameter)
	{
		WantsCoinCounter = true;
		if (_buttons.Count == 0)
		{
			CreateButtons();
		}
		if (GameContext.NextGameParameters == null)
		{
			GameContext.NextGameParameters = new GameParameters(GameContext.CreateTowerLayout());
		}

		// Boosters given for forced use (e.g. from reward tokens) are selected and cannot be deselected.
		BoosterInventory inventory = PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory;
		foreach (BoosterSelectButton button in _buttons)
		{
			string id = button.BoosterMetadata.Id;
			button.GameParameters = GameContext.NextGameParameters;
			button.IsLocked = inventory.GetForcedUseCount(id) > 0;
			button.IsSelected = button.IsLocked || GameContext.NextGameParameters.HasEnabledBooster(id);
		}
		UpdateLabels();

		Invoke("OnEnteredState", TweenInBistates());
	}

	public override void LeaveState()
	{
		Invoke("OnLeftState", TweenOutBistates());
	}

	protected override void OnBack()
	{
		OnBackButton();
	}

	private void CreateButtons()
	{
		foreach (BoosterMetadata booster in ScriptableDatabase<BoosterDatabase>.Instance.Boosters)
		{
			if (!booster.AvailableInPregameMenu)
			{
				continue;
			}
			BoosterSelectButton button = (BoosterSelectButton)Instantiate(ButtonTemplate);
			button.gameObject.name = "Booster" + booster.Id;
			button.transform.parent = transform;
			button.gameObject.SetActive(true);
			button.BoosterMetadata = booster;
			button.IsFreeBooster = booster.GetCoinCost() == 0;
			button.StateChanged += OnBoosterStateChanged;

			_buttons.Add(button);
			foreach (Transform part in button.transform)
			{
				if (part.name == "Name")
				{
					_labels.Add(part.GetComponent<tk2dTextMesh>());
				}
			}
		}
	}

	private void OnBoosterStateChanged(bool pSelected, BoosterMetadata pBooster)
	{
		UpdateLabels();
	}

	private void UpdateLabels()
	{
		LanguageManager language = LanguageManager.Instance;
		for (int i = 0; i < _buttons.Count; i++)
		{
			_labels[i].text = (_buttons[i].IsSelected ? "[x] " : "[ ] ") + language.GetText(_buttons[i].BoosterMetadata.ReadableNameStringId);
			_labels[i].Commit();
		}
	}

	/// <summary>
	/// The coins the selected boosters cost: those neither free nor in stock.
	/// </summary>
	private int GetCoinCost(GameParameters pParameters)
	{
		BoosterInventory inventory = PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory;
		int cost = 0;
		foreach (string id in pParameters.EnabledBoosters)
		{
			if (!pParameters.IsBoosterFree(id) && inventory.GetCount(id) == 0)
			{
				cost += BoosterDatabase.Instance.GetBooster(id).GetCoinCost();
			}
		}
		return cost;
	}

	private void OnPlayButton()
	{
		if (MenuStateCollection.IsSwitchingStates)
		{
			return;
		}

		GameParameters parameters = GameContext.NextGameParameters;
		if (IAPManager.Instance.ShowBuyCoinsHint(GetCoinCost(parameters), MenuStateCollection, TabbedContainer))
		{
			return;
		}

		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		foreach (string id in new List<string>(parameters.EnabledBoosters))
		{
			if (parameters.IsBoosterFree(id))
			{
				continue;
			}
			if (profile.BoosterInventory.GetCount(id) > 0)
			{
				profile.BoosterInventory.RemoveBoosters(id, 1);
			}
			else
			{
				int price = BoosterDatabase.Instance.GetBooster(id).GetCoinCost();
				profile.TakeCoins(price);
				IcyTowerMetrics.LogBoosterPurchase(id, price);
			}
		}
		PlayerProfileRegistry.Instance.SaveProfiles();

		if (GameContext.GetWouldCauseGameRestart(parameters))
		{
			GameContext.PrepareGame(parameters);
		}
		MenuStateCollection.SwitchToState("Game");
	}

	private void OnBackButton()
	{
		if (!MenuStateCollection.IsSwitchingStates)
		{
			MenuStateCollection.SwitchToState("Start");
		}
	}
}
