/*
 * Coin magnet that adds up the value of coins collected while it is on. On switch-off it stores
 * that total in the profile's best magnet stat if it is higher.
 */
using UnityEngine;
using EVDAFEN;

public class PowerupCoinMagnet : CoinMagnet
{
    protected int _coinsCollected;

    protected override void SwitchOn_Internal(Player pPlayer, float pAttractRadius, float pAttractAcceleration)
    {
        base.SwitchOn_Internal (pPlayer, pAttractRadius, pAttractAcceleration);
        
        if (_player != null)
            _player.PickupCollector.CollectedCoin += OnCoinCollected;
    }

    public override void SwitchOff()
    {
        if (_player != null)
            _player.PickupCollector.CollectedCoin -= OnCoinCollected;
        
        // The total is reset after it is recorded, so a later activation starts counting from
        // zero.
        if (_coinsCollected > 0)
        {
            PlayerProfileRegistry.Instance.ActiveProfile.Stats.MostCoinsUsingMagnet = Mathf.Max(
                PlayerProfileRegistry.Instance.ActiveProfile.Stats.MostCoinsUsingMagnet,
                _coinsCollected);
            _coinsCollected = 0;
        }
        
        base.SwitchOff();
    }

    private void OnCoinCollected(int pValue)
    {
        _coinsCollected += pValue;
    }
}
