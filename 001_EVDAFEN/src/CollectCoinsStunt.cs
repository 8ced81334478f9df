/*
 * Completes when the coins collected in the current round reach CoinsToCollect. When
 * RequiredBooster is set, this counts only in games where that booster is enabled.
 */
using EVDAFEN;
using UnityEngine;

public class CollectCoinsStunt : Stunt
{
    public int CoinsToCollect;
    public string RequiredBooster;
    
    protected bool _hasRequiredBooster;
    
    protected override void OnGameStarted()
    {
        // A null or empty RequiredBooster means there is no requirement. The flag is fixed for the
        // whole game at start.
        if(!string.IsNullOrEmpty(RequiredBooster))
        {
            _hasRequiredBooster = _gameContext.CurrentGameParameters.HasEnabledBooster(RequiredBooster);
        }
        else
        {
            _hasRequiredBooster = true;
        }
        
        _gameContext.CoinCollected += OnCoinCollected;
    }

    protected override void OnGameEnded()
    {
        _gameContext.CoinCollected -= OnCoinCollected;
    }

    protected void OnCoinCollected(int pValue)
    {
        // The check uses the round's running total, not pValue, so progress starts over every game
        // and nothing is saved.
        if(_hasRequiredBooster && !IsCompleted && _gameContext.CoinsCollectedThisRound >= CoinsToCollect)
        {
            Complete();
        }
    }
}
