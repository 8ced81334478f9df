/*
 * Counts finished games persistently, adding one at each game end, and completes when the total
 * reaches GamesToPlay.
 */
using UnityEngine;

public class AccumulateGamesStunt : Stunt
{
    public int GamesToPlay;

    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
        // The count happens at game end, so a game counts only once it finishes.
        var newTotal = AddPersistentProgress(1);
        if (!IsCompleted && newTotal >= GamesToPlay)
        {
            Complete();
        }
    }

    public override int GetPersistentProgressGoal()
    {
        return GamesToPlay;
    }
}
