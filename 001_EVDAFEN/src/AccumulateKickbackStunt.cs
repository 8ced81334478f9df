/*
 * Counts kickbacks persistently while games run, adding one per kickback event, and completes once
 * the total reaches NumberOfKickbacks.
 */
using UnityEngine;

public class AccumulateKickbackStunt : Stunt
{
    public int NumberOfKickbacks;

    protected override void OnGameStarted()
    {
        _gameContext.PlayerKickedBack += OnPlayerKickedBack;
    }

    protected override void OnGameEnded()
    {
        _gameContext.PlayerKickedBack -= OnPlayerKickedBack;
    }

    public override int GetPersistentProgressGoal()
    {
        return NumberOfKickbacks;
    }
    
    protected void OnPlayerKickedBack()
    {
        // Every kickback adds exactly one, whatever the game state.
        var newTotal = AddPersistentProgress(1);
        if (!IsCompleted && newTotal >= NumberOfKickbacks)
        {
            Complete();
        }
    }
}
