/*
 * Completes when the player lands on a floor whose original level exceeds the profile's all-time
 * highest floor.
 */
using UnityEngine;
using EVDAFEN;

public class BreakFloorRecordStunt : Stunt
{
    private int _record;
    
    protected override void OnGameStarted()
    {
        // The record is read once per game start, and comparisons use that snapshot.
        _record = PlayerProfileRegistry.Instance.ActiveProfile.AlltimeHighestFloor;
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    protected void OnLandedOnFloor(Floor pFloor)
    {
        // The comparison is strictly greater, so a record of 50 needs level 51.
        if(pFloor.OriginalLevel > _record)
        {
            Complete();
        }
    }
}
