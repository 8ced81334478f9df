/*
 * Pays out coins the first time a player lands on the floor. Each payout raises the shared
 * TreasureCounter, and the counter sets how many coins are rolled. Their values are credited to
 * the player at once while visible coins fan out from the floor centre in timed batches. The coin
 * prefab and coin sounds come from the skin's ExtraAssets by fixed index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class TreasureFloor : SpecialFloorBehavior {
    private const int AssetIndex_CoinPrefab = 0;
    private const int AssetIndex_CoinSound1 = 1;
    private const int AssetIndex_CoinSound2 = 2;
    private const int AssetIndex_CoinSound3 = 3;

    private const string AnimationIdle = "idle";
    private const string AnimationOpenEmpty = "open_empty";
    private const string AnimationOpenFull = "open_full";

    /// <summary>
    /// With a limit of 1, only the first landing pays; later landings just reset
    /// CoinsAwardedLastJump to 0.
    /// </summary>
    private const int MaxJumps = 1;
    private const int MaxTreasureCounter = 999999;

    private int _bounces;

    /// <summary>
    /// Sum of the coin values rolled on the most recent landing, or 0 if that landing paid nothing.
    /// </summary>
    private int _coinsAwardedLastJump;

    public int CoinsAwardedLastJump {
        get { return _coinsAwardedLastJump; }
    }

    protected void Start () {
        _myFloor.PlayerLandedOn += OnPlayerLandedOn;

        PlayAnimation(AnimationIdle);
    }

    protected void OnDestroy() {
        if (_myFloor) {
            _myFloor.PlayerLandedOn -= OnPlayerLandedOn;
        }
    }

    protected void OnPlayerLandedOn(Player pPlayer) {
        ++_bounces;
        if (_bounces <= MaxJumps) {
            if (_bounces == 1) {
                PlayAnimation(AnimationOpenEmpty);
            }
            else {
                PlayAnimation(AnimationOpenFull);
            }

            // The counter is shared through GameContext, so each treasure payout raises the reward
            // of the next one.
            _myFloor.GameContext.TreasureCounter = Mathf.Min(MaxTreasureCounter, _myFloor.GameContext.TreasureCounter + 1);
            _coinsAwardedLastJump = 0;
            var values = new List<int>();
            for (int i = 0; i < GetCoinRewardForCounter(_myFloor.GameContext.TreasureCounter); ++i) {
                int value = _myFloor.GameContext.PickupGenerator.GetRandomCoinValue(_myFloor.Height);
                _coinsAwardedLastJump += value;
                values.Add(value);
            }
            StartCoroutine(DelaySpawnCoins(0.12f, 0.16f, values.ToArray()));
            Debug.Log("Awarded coin value: " + _coinsAwardedLastJump);
        }
        else {
            _coinsAwardedLastJump = 0;
        }
    }

    /// <summary>
    /// Counters 1 to 4 give that many coins. After that, one more coin is added per 3 counts,
    /// capped at 12: 5 gives 5, 8 gives 6, and 26 or more gives 12.
    /// </summary>
    private int GetCoinRewardForCounter(int pCounter) {
        if(pCounter < 5) {
            return pCounter;
        }
        return Mathf.Min(12, 5 + ((pCounter - 5) / 3));
    }

    /// <summary>
    /// Spawns 6 coins per batch while more than 12 remain. If more than 6 are left, it spawns half,
    /// rounded up, and the rest follow after a pause. So 9 coins come as 5 then 4, 12 as 6 then 6,
    /// and 5 all at once.
    /// </summary>
    private IEnumerator DelaySpawnCoins(float pStartingDelay, float pIntermediateDelay, int[] pValues)
    {
        var idxCounter = 0;
        yield return new WaitForSeconds(pStartingDelay);
        while(pValues.Length - idxCounter > 12) {
            SpawnCoins(pValues, idxCounter, 6);
            idxCounter += 6;
            yield return new WaitForSeconds(pIntermediateDelay);
        }
        if(pValues.Length - idxCounter > 6) {
            var half = Mathf.CeilToInt((pValues.Length - idxCounter) / 2f);
            SpawnCoins(pValues, idxCounter, half);
            idxCounter += half;
            yield return new WaitForSeconds(pIntermediateDelay);
        }
        if (pValues.Length - idxCounter > 0) {
            SpawnCoins(pValues, idxCounter, pValues.Length - idxCounter);
        }
    }

    private void SpawnCoins(int[] pValues) {
        SpawnCoins(pValues, 0, pValues.Length);
    }

    /// <summary>
    /// Credits each coin value before making its visual coin, so the value counts even when
    /// MakeCoin returns null.
    /// </summary>
    private void SpawnCoins(int[] pValues, int pIdx, int pCount) {
        for (int i = 0; i < pCount; i++) {
            _myFloor.GameContext.Player.PickupCollector.OnCoinCollected(pValues[pIdx + i]);
            float x = 0;
            float speed = 0;
            float scale = 1;

            if (pCount > 1) {
                // Spreads the coins from -1 to 1 along a half-cosine. For 3 coins, x is about
                // -0.93, 0 and 0.93, and scale is 1, 1.115 and 1. A single coin stays centred at
                // scale 1.
                float arcVal = -Mathf.Cos(Mathf.PI * i / (pCount - 1));
                speed = arcVal * (1 + pCount * 0.01f);
                x = speed * 0.9f;
                
                scale = 1 + ((0.1f + (0.005f * pCount)) * Mathf.Sin(Mathf.PI * i / (pCount - 1)));
            }
            
            TreasureCoin coin = MakeCoin();
            if (coin != null) {
                coin.Show(pValues[pIdx + i], new Vector3((_myFloor.Left + _myFloor.Right) / 2f + x, _myFloor.Height, 0), speed, scale);
            }
        }
        Object[] extraAssets = _myFloor.Skin.ExtraAssets;
        // Reduces to the smaller of 3 and pCount, so 1 coin uses sound 1, 2 coins sound 2, and 3
        // or more sound 3.
        int soundIndex = AssetIndex_CoinSound1 + Mathf.Min(AssetIndex_CoinSound3, pCount) - AssetIndex_CoinSound1;
        if (extraAssets == null || extraAssets.Length < soundIndex + 1) {
            Debug.LogWarning(string.Format("Please set extra asset #{0} to coin sound effect", soundIndex));
        }
        else {
            Audio.Play(extraAssets[soundIndex] as AudioClip);
        }
    }

    /// <summary>
    /// Instantiates ExtraAssets[0]. An instance without a TreasureCoin component is destroyed and
    /// null is returned, and SpawnCoins skips showing it.
    /// </summary>
    private TreasureCoin MakeCoin() {
        Object[] extraAssets = _myFloor.Skin.ExtraAssets;
        if (extraAssets == null || extraAssets.Length < AssetIndex_CoinPrefab + 1) {
            Debug.LogWarning(string.Format("Please set extra asset #{0} to treasure coin prefab", AssetIndex_CoinPrefab));
            return null;
        }
        GameObject go = Instantiate(extraAssets[AssetIndex_CoinPrefab]) as GameObject;
        var coin = go.GetComponent<TreasureCoin>();
        if (coin != null) {
            return coin;
        }
        Debug.LogWarning("Treasure coin lacked proper behavior");
        Destroy(go);
        return null;
    }
}
