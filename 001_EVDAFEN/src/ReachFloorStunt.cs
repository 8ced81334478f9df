/*
 * Stunt completed by reaching FloorToReach in one game, with optional conditions. These are: no
 * powerups or coins taken below the target height, an enabled booster, a matching outfit, a
 * kickback used earlier, or ending exactly on that floor. _hasPrerequisites starts true at each
 * game start, and any broken condition clears it. In the no-coin and no-powerup modes, floors
 * count from the tower's start floor.
 */
using UnityEngine;
using EVDAFEN;

public class ReachFloorStunt : Stunt
{
	public int FloorToReach;
	public bool WithoutPowerups;
	public bool WithoutCoins;
	public bool Exactly;
	public string RequiredBooster;
	public bool RequireKickback;
	public bool RequireOutfit;
	public PlayerCustomizationSettings Outfit;
	protected float _targetHeight;
	protected bool _hasPrerequisites;
	protected bool _kickedBackThisGame;
	
	public override bool IsPossibleToComplete
	{
		get
		{
			// Always possible in the no-powerup and no-coin modes; otherwise possible only while
			// the profile's start floor is below the target.
			return	WithoutPowerups || 
					WithoutCoins || 
					EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings.StartFloor 
						< FloorToReach;
		}
	}
	
	protected override void OnGameStarted()
	{	
		_gameContext.Player.Movement.LandedOnFloor += OnLanded;
		_gameContext.PlayerKickedBack += OnPlayerKickedBack;
		
		_hasPrerequisites = true;
		_kickedBackThisGame = false;
		
		if(WithoutPowerups)
		{
			_gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
		}
		if(WithoutCoins)
		{
			_gameContext.Player.PickupCollector.CollectedCoin += OnCollectedCoin;
		}
		
		if(!string.IsNullOrEmpty(RequiredBooster) && !_gameContext.CurrentGameParameters.HasEnabledBooster(RequiredBooster))
		{
			_hasPrerequisites = false;
		}
		
		if(RequireOutfit)
		{
			PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
			
			bool outfitHappy = true;
			
			// An unset outfit part (an empty hat ID or a negative color index) is ignored; every
			// part that is set must match what the profile has equipped.
			outfitHappy &= string.IsNullOrEmpty(Outfit.HatId) || profile.EquippedHat == Outfit.HatId;
			outfitHappy &= Outfit.SkinColorIndex < 0 || profile.EquippedSkinColorIndex == Outfit.SkinColorIndex;
			outfitHappy &= Outfit.ShirtColorIndex < 0 || profile.EquippedShirtColorIndex == Outfit.ShirtColorIndex;
			outfitHappy &= Outfit.PantsColorIndex < 0 || profile.EquippedPantsColorIndex == Outfit.PantsColorIndex;
			
			if(!outfitHappy)
			{				
				Debug.Log("Outfit is unsuitable for completing stunt, canceling");
				_hasPrerequisites = false;
			}
		}
		
		// _targetHeight is read only by the coin and powerup handlers, which compare it with the
		// player's y position.
		if(WithoutCoins || WithoutPowerups)
		{
			_targetHeight = _gameContext.TowerLayout.GetHeightAtFloorLevel(FloorToReach, true);
		}
		else
		{
			_targetHeight = _gameContext.TowerLayout.GetHeightAtFloorLevel(FloorToReach, false);
		}		
	}

	void OnCollectedCoin (int pValue)
	{
		// A coin taken below the target height breaks the condition and unhooks OnLanded, so no
		// landing can complete the stunt this game; coins above the target are allowed.
		if(_gameContext.Player.Movement.Position.y < _targetHeight)
		{
			_hasPrerequisites = false;
			_gameContext.Player.Movement.LandedOnFloor -= OnLanded;
		}
	}

	void OnCollectedPickup (EVDAFEN.Upgrades pPickup)
	{
		// The None value never breaks the no-powerup condition.
		if ( pPickup == EVDAFEN.Upgrades.None )
			return;
	
		if(_gameContext.Player.Movement.Position.y < _targetHeight)
		{
			_hasPrerequisites = false;
			_gameContext.Player.Movement.LandedOnFloor -= OnLanded;
		}
	}

	protected override void OnGameEnded ()
	{
		_gameContext.Player.Movement.LandedOnFloor -= OnLanded;
		_gameContext.PlayerKickedBack -= OnPlayerKickedBack;
		if(WithoutPowerups)
		{
			_gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
		}
		if(WithoutCoins)
		{
			_gameContext.Player.PickupCollector.CollectedCoin -= OnCollectedCoin;
		}
		
		// Exactly mode completes only here at game end, and only when the highest floor equals the
		// target, not when it goes past it.
		if(Exactly && _hasPrerequisites && HighestFloorLevelThisRound == FloorToReach)
		{
			Complete();
		}
	}

	private void OnPlayerKickedBack ()
	{
		_kickedBackThisGame = true;		
	}
	
	/// <summary>
	/// Subtracts the tower's start floor in the no-coin and no-powerup modes; e.g. start floor 5
	/// and highest floor 25 give 20.
	/// </summary>
	int HighestFloorLevelThisRound
	{
		get
		{
			if(WithoutCoins || WithoutPowerups)
				return _gameContext.HighestFloorLevelThisRound - _gameContext.TowerLayout.StartFloor;
			else
				return _gameContext.HighestFloorLevelThisRound;
		}
	}
	
	void OnLanded(Floor pFloor)
	{	
		// Passes when the kickback requirement is off or a kickback already happened this game.
		bool passesKickbackReq = !RequireKickback || _kickedBackThisGame;		
		if(!Exactly && passesKickbackReq && _hasPrerequisites && !IsCompleted && HighestFloorLevelThisRound >= FloorToReach)
		{
			Complete();
		}
	}
	
	public override string GetFormattedName ()
	{
		if(WithoutPowerups || WithoutCoins)
		{
			// In the relative modes the shown floor adds the profile's start floor; e.g. a target
			// of 20 with start floor 5 is shown as 25.
			int startFloor = PlayerProfileRegistry.Instance.ActiveProfile.StartFloor;
			return LanguageManager.Instance.GetText(NameStringId, FloorToReach + startFloor);
		}
		else
		{
			return base.GetFormattedName();
		}
	}
}
