/*
 * Counts, across games, landings on floors whose level falls between RangeMinimum and RangeMaximum
 * inclusive. The level is first reduced modulo RangeModulus when that is positive. The count is
 * loaded at game start, and it is incremented and saved for each qualifying landing.
 */
using UnityEngine;
using EVDAFEN;

public class AccumulateFloorsWithinRangeStunt : Stunt
{
    public int FloorsToAccumulate;
    public int RangeModulus;
    public int RangeMinimum;
    public int RangeMaximum;
    private int _accumulatedFloors;

    protected override void OnGameStarted()
    {
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
        _accumulatedFloors = StuntsProgress.GetStuntProgress(Id);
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

        // The level comes from the floor's original height, not from its current position.
        var dfloor = _gameContext.TowerLayout.GetFloorLevelAtHeight(pFloor.OriginalHeight);
        if (RangeModulus > 0)
        {
            // With modulus 10, level 23 becomes 3, so a range of 0 to 4 accepts it. A modulus of 0
            // or less leaves the raw level to be compared.
            dfloor %= RangeModulus;
        }
        if (dfloor < RangeMinimum || dfloor > RangeMaximum)
            return;
        
        // Every qualifying landing counts, including repeated landings on the same floor.
        _accumulatedFloors++;
        StuntsProgress.SetStuntProgress(Id, _accumulatedFloors);
        if (_accumulatedFloors >= FloorsToAccumulate)
        {
            Complete();
        }
    }
}
