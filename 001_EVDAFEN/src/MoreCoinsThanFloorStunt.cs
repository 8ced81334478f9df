/*
 * At game end, completes if the coins collected this round exceed the highest floor reached; for
 * example, 30 coins by floor 20.
 */
using UnityEngine;
using EVDAFEN;

public class MoreCoinsThanFloorStunt : Stunt
{
    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
        if(!IsCompleted
            && _gameContext.HighestFloorLevelThisRound < _gameContext.CoinsCollectedThisRound)
        {
            Complete();
        }
    }
}
