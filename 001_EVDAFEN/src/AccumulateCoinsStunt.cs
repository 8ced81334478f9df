/// <summary>
/// Adds the value of every coin collected while a game runs to persistent progress, and completes
/// once that total reaches CoinsToAccumulate. The handler is attached at game start and detached at
/// game end.
/// </summary>
public class AccumulateCoinsStunt : Stunt
{
    public int CoinsToAccumulate;

    protected override void OnGameStarted()
    {
        _gameContext.CoinCollected += OnCoinCollected;
    }

    protected override void OnGameEnded()
    {
        _gameContext.CoinCollected -= OnCoinCollected;
    }

    public override int GetPersistentProgressGoal()
    {
        return CoinsToAccumulate;
    }

    protected void OnCoinCollected(int pValue)
    {
        // Values add to the stored total, so 5 already stored plus a coin worth 3 gives 8.
        var newTotal = AddPersistentProgress(pValue);
        if (!IsCompleted && newTotal >= CoinsToAccumulate)
        {
            Complete();
        }
    }
}
