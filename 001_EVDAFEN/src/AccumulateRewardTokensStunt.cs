/*
 * Counts cashed reward tokens outside the game flow, through the OnCashedRewardToken override.
 * StuntManager.CashedRewardToken calls that override on each active stunt. The game start and end
 * hooks do nothing.
 */
using UnityEngine;
using EVDAFEN;

public class AccumulateRewardTokensStunt : Stunt
{
    public int RewardTokenCount;
    private int _currentCount;

    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
    }

    public override int GetPersistentProgressGoal()
    {
        return RewardTokenCount;
    }

    public override void OnCashedRewardToken()
    {
        if(!IsCompleted)
        {
            // Stored progress is re-read on every call, so the field keeps no state between calls.
            _currentCount = StuntsProgress.GetStuntProgress(Id);
            _currentCount++;
            StuntsProgress.SetStuntProgress(Id, _currentCount);
            
            if (_currentCount >= RewardTokenCount)
            {
                Complete();
            }
        }
    }
}
