/// <summary>
/// Adds, across games, the coins awarded by treasure floors the player lands on, and completes once
/// the stored total reaches CoinsToCollect. Landings on other floors are ignored.
/// </summary>
public class AccumulateTreasureCoinsStunt : Stunt
{
    public int CoinsToCollect;

    protected override void OnGameStarted()
    {
        _gameContext.Player.Movement.LandedOnFloor += OnLanded;
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
    }

    public override int GetPersistentProgressGoal()
    {
        return CoinsToCollect;
    }
    
    private void OnLanded(Floor pFloor)
    {
        if (IsCompleted)
            return;

        // Only floors with a TreasureFloor component count. The amount added is what that treasure
        // awarded on the last jump, which may be 0.
        var treasure = pFloor.GetComponent<TreasureFloor>();
        if(null != treasure)
        {
            var newTotal = AddPersistentProgress(treasure.CoinsAwardedLastJump);
            if(newTotal >= CoinsToCollect)
            {
                Complete();
            }
        }
    }
}
