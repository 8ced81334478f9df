/*
 * Completes when the player lands at or above the height of UpToFloor while no untaken coins
 * remain below that height. The attempt is abandoned for the rest of the game if a coin below that
 * height is recycled. It is also abandoned if the player lands more than 40 units above the target
 * while such coins remain. Deactivate detaches both handlers and is shared by these cases and game
 * end.
 */
using UnityEngine;
using EVDAFEN;

public class CollectAllCoinsStunt : Stunt
{
    public int UpToFloor;

    private float _heightOfFloor;
    
    protected override void OnGameStarted()
    {
        // The target height is computed once per game and compared against floor heights on each
        // landing.
        _heightOfFloor = _gameContext.TowerLayout.GetHeightAtFloorLevel(UpToFloor, true);
        _gameContext.PickupGenerator.RecycleUntakenCoin += OnCoinRecycled;
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
    }

    private void Deactivate()
    {
        _gameContext.PickupGenerator.RecycleUntakenCoin -= OnCoinRecycled;
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    public override string GetFormattedName()
    {
        var startFloor = PlayerProfileRegistry.Instance.ActiveProfile.StartFloor;
        // The displayed floor is offset by the profile's start floor; UpToFloor 10 with start
        // floor 5 shows 15.
        return LanguageManager.Instance.GetText(NameStringId, UpToFloor + startFloor);
    }
    
    private void OnLandedOnFloor(Floor pFloor)
    {
        if (IsCompleted)
            return;
        
        // we've made it above the goal floor
        if (pFloor.Height >= _heightOfFloor)
        {
            // Within the 40-unit margin, remaining coins only postpone completion. Above it, they
            // end the attempt.
            if (pFloor.Height > _heightOfFloor + 40f && _gameContext.PickupGenerator.HasUntakenCoinsBetween(0f, _heightOfFloor))
            {
                // it's impossible to ever reach that coin now, deactivate
                Debug.LogWarning("Stunt deactivated! Too high up to ever complete this stunt");
                // With both handlers gone, the stunt can no longer complete during this game.
                Deactivate();
                return;
            }
            
            // see if there are any more coins below us to pick
            var hasCoins = _gameContext.PickupGenerator.HasUntakenCoinsBetween(0f, _heightOfFloor);
            if (hasCoins)
            {
                return;
            }
            
            // we're good
            Complete();
        }
    }

    protected void OnCoinRecycled(float pHeight)
    {
        // Only coins below the target height matter; recycled coins above it are ignored.
        if(pHeight < _heightOfFloor)
        {
            Debug.LogWarning("Stunt deactivated! A coin we needed to pickup was recycled!");
            Deactivate();
        }
    }

    protected override void OnGameEnded()
    {
        Deactivate();
    }
}
