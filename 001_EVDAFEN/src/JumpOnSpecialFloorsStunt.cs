using System;
using System.Collections.Generic;
using UnityEngine;

public class JumpOnSpecialFloorsStunt : Stunt
{
    public enum RequirementMode { All, Any }
    
    public string[] SpecialFloorTypesRequired;
    public RequirementMode Mode;

    public int Floors;
    public bool InARow;
    public bool Accumulate;
    
    protected int _floorsJumped;
    protected List<Floor> _recentlyJumpedFloors = new List<Floor>();
    
    protected override void OnGameStarted()
    {
        _gameContext.Player.Movement.LandedOnFloor += OnLanded;
        _floorsJumped = 0;
        if(Accumulate)
        {
            _floorsJumped = StuntsProgress.GetStuntProgress(Id);
        }
    }
    
    public override int GetPersistentProgressGoal()
    {
        if(Accumulate)
        {
            return Floors;
        }
        return 0;
    }
    
    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
    }
    
    protected void OnLanded(Floor pFloor)
    {
        if(IsCompleted)
            return;

        // Do we have the sought floor type?
        bool foundSpecialFloor = Mode == RequirementMode.All;
        foreach(var floorType in SpecialFloorTypesRequired)
        {
            var hasComponentType = pFloor.GetComponent(floorType) != null;
            if(Mode == RequirementMode.All && !hasComponentType)
            {
                foundSpecialFloor = false;
                break;
            }
            else if(Mode == RequirementMode.Any && hasComponentType)
            {
                foundSpecialFloor = true;
                break;
            }
        }
        
        if(!foundSpecialFloor)
        {
            // We failed to jump on a required floor. Reset if the floors must be jumped in a row.
            if(InARow)
            {
                _floorsJumped = 0;
                _recentlyJumpedFloors.Clear();
            }
            return;
        }
        
        // Do we accept this floor? Sometimes we can only jump
        // on different floors back-to-back
        if(InARow)
        {
            if(_recentlyJumpedFloors.Contains(pFloor))
                return;
            
            _recentlyJumpedFloors.Add(pFloor);
        }
        
        // We are eligible. Count the floor and see if done.
        _floorsJumped++;
        
        if(Accumulate)
        {
            StuntsProgress.SetStuntProgress(Id, _floorsJumped);
        }
        
        if(_floorsJumped >= Floors)
        {
            Complete();
        }
    }
}
