/*
 * Tracks the total number of floors climbed across games. At game start it reads the progress
 * stored before this game as a baseline. Each landing recomputes progress as this round's climb
 * above the start floor plus that baseline, then writes it back.
 */
using UnityEngine;
using EVDAFEN;

public class AccumulateFloorsStunt : Stunt
{
    public int FloorsToAccumulate;
    private int _floorsJumpedBeforeThisGame;

    protected override void OnGameStarted()
    {
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
        _floorsJumpedBeforeThisGame = StuntsProgress.GetStuntProgress(Id);
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    public override int GetPersistentProgressGoal()
    {
        return FloorsToAccumulate;
    }

    protected void OnLandedOnFloor(Floor pFloor)
    {
        if (IsCompleted)
            return;

        // update our stats
        var currentCount = Mathf.Max(0, 
            _gameContext.HighestFloorLevelThisRound - _gameContext.TowerLayout.StartFloor)
            + _floorsJumpedBeforeThisGame;
        // Progress is rebuilt from the baseline each time rather than incremented, so repeated
        // landings don't double-count. For example, highest floor 12, start floor 2 and baseline
        // 30 give 40; Max clamps a round below the start floor to 0.
        StuntsProgress.SetStuntProgress(Id, currentCount);
        
        if(currentCount >= FloorsToAccumulate)
        {
            Complete();
        }
    }
}
