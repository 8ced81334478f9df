/*
 * Counts, across games, collections of the Upgrades value held in Pickup. The count is loaded from
 * stored progress at game start, then incremented and saved on each matching pickup.
 */
using UnityEngine;
using EVDAFEN;

public class AccumulatePickupStunt : Stunt
{
    public Upgrades Pickup;
    public int PickupCount;
    private int _currentPickupCount;

    protected override void OnGameStarted()
    {
        _gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
        _currentPickupCount = StuntsProgress.GetStuntProgress(Id);
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
    }

    public override int GetPersistentProgressGoal()
    {
        return PickupCount;
    }

    void OnCollectedPickup(Upgrades pPickup)
    {
        if(pPickup != Pickup)
            return;

        // There is no IsCompleted early return, so the count keeps rising and being saved after
        // completion. Only the Complete call is guarded.
        _currentPickupCount++;
        StuntsProgress.SetStuntProgress(Id, _currentPickupCount);

        if (!IsCompleted && _currentPickupCount >= PickupCount)
        {
            Complete();
        }
    }
}
