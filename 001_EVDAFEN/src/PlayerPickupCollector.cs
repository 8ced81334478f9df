/*
 * Collects pickups that come within reach of the player each frame and turns coin and reward-token
 * notifications into events. Update tests every takeable pickup in the generator's list against a
 * circle centred one PickupCollectionRadius above the player's position, calls Take on each hit
 * and raises CollectedPowerup with its type. OnCoinCollected and OnRewardTokenCollected are public
 * entry points, and coin values are scaled by CoinValueMultiplier. Game start and end hooks add
 * one to the multiplier for the round when the profile owns the double-coin unlock and remove it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EVDAFEN;

[RequireComponent(typeof(Player))]
public class PlayerPickupCollector : MonoBehaviour
{
    public float PickupCollectionRadius;

    protected Player Player;
    
    public event Action<int> CollectedCoin;
    public event Action<Upgrades> CollectedPowerup;

    public event Action CollectedRewardToken;

    /// <summary>
    /// Marks the first coin of a round and is cleared on game end; only that first coin updates the
    /// highest-floor-without-coins stat.
    /// </summary>
    protected bool _hasTakenACoin;

    protected IPickupProvider PickupProvider
    {
        get { return this.Player.GameContext.PickupGenerator; }
    }

    public bool AllowTakingPickups = true;

    protected int _coinValueMultiplier = 1;
    public int CoinValueMultiplier
    {
        get { return _coinValueMultiplier; }
        set { _coinValueMultiplier = value; }
    }

    protected void Awake()
    {
        this.Player = this.GetComponent<Player>();
    }

    protected void Start()
    {
        this.Player.GameContext.GameStarting += new Action(this.OnGameStarting);
        this.Player.GameContext.GameEnded += new Action(this.OnGameEnded);
    }

    protected void OnGameStarting()
    {
        if (PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentDoubleCoinUnlock)
        {
            // An increment rather than an assignment, so from the default 1 the unlock gives 2,
            // and the decrement on game end restores 1.
            CoinValueMultiplier++;
        }
    }

    protected void OnGameEnded()
    {
        if (PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentDoubleCoinUnlock)
        {
            CoinValueMultiplier--;
        }
        this._hasTakenACoin = false;
    }

    protected void Update()
    {
        if (this.PickupProvider != null && AllowTakingPickups)
        {
            Vector2 playerPosition = this.Player.Movement.Position;
            playerPosition.y += this.PickupCollectionRadius;
            
            LinkedListNode<Pickup> pickupEnumerator = this.PickupProvider.Pickups.First;
            while (pickupEnumerator != null)
            {
                if (pickupEnumerator.Value.CanBeTaken)
                {
                    // Compares squared lengths to avoid a square root: radii 1 and 0.5 collect
                    // within distance 1.5, which is 2.25 squared.
                    float distance = (pickupEnumerator.Value.Position - playerPosition).sqrMagnitude;
                    float collisionRadius = this.PickupCollectionRadius + pickupEnumerator.Value.CollisionRadius;

                    if (distance < collisionRadius * collisionRadius)
                    {
                        pickupEnumerator.Value.Take(this.Player);
                        if (this.CollectedPowerup != null)
                        {
                            this.CollectedPowerup(pickupEnumerator.Value.Type);
                        }
                    }
                }
                pickupEnumerator = pickupEnumerator.Next;
            }
        }
    }

    public void OnCoinCollected(int pValue)
    {
        if (this.CollectedCoin != null)
        {
            // Value 5 with the unlock gives 10; the multiplier is applied only when CollectedCoin
            // has a listener.
            int coinValue = pValue * this.CoinValueMultiplier;
            this.CollectedCoin(coinValue);
        }
        if (!this._hasTakenACoin)
        {
            this._hasTakenACoin = true;
            PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
            stats.HighestFloorWithoutCoins = Mathf.Max(stats.HighestFloorWithoutCoins, this.Player.GameContext.HighestFloorLevelThisRound);
        }
    }

    public void OnRewardTokenCollected()
    {
        if (this.CollectedRewardToken != null)
        {
            this.CollectedRewardToken();
        }
    }
}
