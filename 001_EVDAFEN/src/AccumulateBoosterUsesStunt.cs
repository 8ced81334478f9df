/*
 * Counts, across games, how many games start with the booster named by BoosterID enabled. All the
 * work happens at game start, and OnGameEnded does nothing. The stunt completes once the stored
 * total reaches UseCount.
 */
using UnityEngine;

public class AccumulateBoosterUsesStunt : Stunt
{
    public string BoosterID;
    public int UseCount;

    public override int GetPersistentProgressGoal()
    {
        return UseCount;
    }

    private bool CheckForBooster()
    {
        foreach (var id in _gameContext.CurrentGameParameters.EnabledBoosters)
        {
            if (id == BoosterID)
            {
                return true;
            }
        }
        return false;
    }

    protected override void OnGameStarted()
    {
        if(!CheckForBooster())
        {
            return;
        }
        
        // Each qualifying game start adds one to the returned total. With UseCount 3, the third
        // such start completes the stunt; the IsCompleted check stops later starts from calling
        // Complete again.
        int totalUses = AddPersistentProgress(1);
        if(!IsCompleted && totalUses >= UseCount)
        {
            Complete();
        }
    }
    
    protected override void OnGameEnded()
    {
    }
}
