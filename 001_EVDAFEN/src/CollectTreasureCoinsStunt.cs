/*
 * Like the accumulating treasure stunt, but per game and unsaved. The counter is reset at each
 * game start, and the stunt completes when one game's treasure coins reach CoinsToCollect.
 */
using UnityEngine;

public class CollectTreasureCoinsStunt : Stunt
{
    public int CoinsToCollect;

    int _coinsCollected;

    protected override void OnGameStarted()
    {
        _coinsCollected = 0;
        _gameContext.Player.Movement.LandedOnFloor += OnLanded;
    }
    
    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
    }
    
    private void OnLanded(Floor pFloor)
    {
        if (IsCompleted)
            return;
            
        var treasure = pFloor.GetComponent<TreasureFloor>();
        if (null != treasure)
        {
            // The coins the treasure awarded on the last jump are added here. They count only
            // within this game.
            _coinsCollected += treasure.CoinsAwardedLastJump;
            Debug.Log("Got a total of coins from treasures: " + _coinsCollected);
            
            if (_coinsCollected >= CoinsToCollect)
            {
                Complete();
            }
        }
    }
}
