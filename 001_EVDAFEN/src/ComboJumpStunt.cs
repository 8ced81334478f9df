/*
 * Completes after NumberOfJumps consecutive landings that each sit exactly FloorInterval levels
 * above the previous landing, at or above MinimumFloorLevel. Any other landing resets the streak.
 */
using UnityEngine;
using EVDAFEN;

public class ComboJumpStunt : Stunt
{
    public int FloorInterval;
    public int NumberOfJumps;
    public int MinimumFloorLevel;

    protected int _lastLevel;
    protected int _streakLength;
    
    protected override void OnGameStarted()
    {
        // Because _lastLevel starts at 0, the first landing counts only if its level equals
        // FloorInterval and meets the minimum.
        _lastLevel = 0;
        _streakLength = 0;
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
    }
    
    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    void OnLandedOnFloor(Floor pFloor)
    {
        if(IsCompleted)
            return;
        
        // With interval 2 and landings at 4, 6 and 8: 4 minus 0 gives 4 and resets, 6 makes streak
        // 1, and 8 makes streak 2.
        if(pFloor.OriginalLevel >= MinimumFloorLevel
            && pFloor.OriginalLevel - _lastLevel == FloorInterval)
        {
            // streak continues!
            _streakLength++;
            if(_streakLength >= NumberOfJumps)
            {
                // WE WON!
                Complete();
            }
        }
        else
        {
            // darn it! back to zero :(
            _streakLength = 0;
        }
        
        // The level updates on both branches, so the landing that breaks a streak becomes the base
        // for a new one.
        _lastLevel = pFloor.OriginalLevel;
    }
}
