/*
 * Drops a random coin pattern just above the player each time the combo multiplier rises above 1.
 * Start subscribes to GameContext's multiplier event, and the handler reads database level
 * multiplier minus 2 (multiplier 2 reads level 0) and hands PickupGenerator a row-aligned start.
 */
using EVDAFEN;
using UnityEngine;

public class ComboMeterCoinRewardGenerator : MonoBehaviour
{
    public GameContext GameContext;
    public PickupGenerator PickupGenerator;

    protected void Start()
    {
        this.GameContext.ComboMultiplierIncreased += this.OnComboMultiplierIncreased;
    }

    protected void OnComboMultiplierIncreased(int pNewMultiplier)
    {
        if (pNewMultiplier > 1)
        {
            var layout = this.GameContext.TowerLayout;
            var reward = ScriptableDatabase<CoinPatternRewardDatabase>.Instance.GetRandomEntryFromLevel(pNewMultiplier - 2);
            if (reward != null)
            {
                // Snaps to the middle of a coin row 16 units above the player; with y 10 and
                // spacing 4, (26/4) truncates to 6, giving 24 + 2 = 26.
                Vector2 position = new Vector2(0, ((int)((this.GameContext.Player.Movement.Position.y + 16) / layout.CoinRowSpacing)) * layout.CoinRowSpacing + layout.CoinRowSpacing / 2);
                var miney = 0f;
                foreach (var entry in reward.Pattern.Entries)
                {
                    miney = Mathf.Min(miney, entry.Position.y);
                }
                position.y -= miney;
                this.PickupGenerator.GenerateCoinPattern(position, reward.Pattern);
            }
        }
    }
}
