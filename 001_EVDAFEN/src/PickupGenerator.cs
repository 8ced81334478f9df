/*
 * Spawns, tracks and recycles coins and powerups. Pooled coins are placed as formations on newly
 * created floors, spaced by a random number of floors divided by CoinFormationSpawnFrequency.
 * Powerups are instantiated on Invoke timers that start once the player jumps to floor 10 or
 * above; a primary powerup's disappearance schedules the next one. Three linked lists hold active
 * pickups in spawn order, and Update recycles everything below the level generator's low bound
 * each frame. Restart must supply a layout before floors yield coins.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

[RequireComponent(typeof(LevelGenerator))]
public class PickupGenerator : MonoBehaviour, IPickupProvider
{
    /// <summary>
    /// Raised with the height of each coin recycled without having been taken.
    /// </summary>
    public event Action<float> RecycleUntakenCoin;

    /// <summary>
    /// Hidden pickups are parked here; with y 0, the next RecycleBelow with a bound at or above 0
    /// removes them.
    /// </summary>
    protected static readonly Vector2 OffscreenPosition = new Vector2(2500, 0);

    public GameContext GameContext;
    public Pickup[] PowerupPickups;
    public CoinPickup CoinPrefab;
    public ParticleSystem CoinPatternSpawnEffectPrefab;
    public int GuaranteePickupsBelowFloorLevel;
    /// <summary>
    /// Indexed by the player's CoinValue upgrade level, so it needs an entry for every level from 0
    /// upward.
    /// </summary>
    public CoinValueUpgradeData[] CoinValueUpgrades;
    [HideInInspector]
    public bool IsExtraPowerupSpawningEnabled;
    [HideInInspector]
    public float CoinFormationSpawnFrequency = 1f;
    [HideInInspector]
    public float PowerupSpawnFrequency = 1f;

    protected Transform _myTransform;
    protected ITowerLayout _towerLayout;
    protected LevelGenerator _levelGenerator;
    /// <summary>
    /// Holds coins and powerups together; RecycleBelow trims it only from the front, relying on
    /// spawn order roughly following height.
    /// </summary>
    protected LinkedList<Pickup> _allActivePickups = new LinkedList<Pickup>();
    /// <summary>
    /// Instantiated powerups, destroyed rather than pooled once passed.
    /// </summary>
    protected LinkedList<Pickup> _activeNonrecyclables = new LinkedList<Pickup>();
    protected LinkedList<CoinPickup> _activeCoins = new LinkedList<CoinPickup>();
    protected IPool<Component> _coinPool;

    /// <summary>
    /// Delays in seconds for Invoke; the early range is used for the first timer when a
    /// just-upgraded powerup is pending.
    /// </summary>
    const float MinPowerUpSpawnDelay = 20.400002f;
    const float MaxPowerUpSpawnDelay = 26.400002f;
    const float MinPowerUpSpawnDelayEarly = 8.5f;
    const float MaxPowerUpSpawnDelayEarly = 11f;
    const float ExtraPowerupSpawnDelay = 24f;
    const float ExtraPowerupSpawnOffset = 0f;
    /// <summary>
    /// Floor level at which the next coin formation may appear; Restart sets it 10 floors above the
    /// start floor.
    /// </summary>
    int _generateCoinsOnNextFloor;
    bool _hasBegunPickupTimer = false;
    /// <summary>
    /// Set at game start and handed out once by GetNextPickup before any random choice.
    /// </summary>
    Pickup _justUpgradedThisPickup = null;
    CoinPatternSpawner _coinPatternSpawner;

    protected void Awake()
    {
        this._myTransform = this.transform;
        this._levelGenerator = this.GetComponent<LevelGenerator>();
        // The pool is built here so OnFloorCreated can take coins from the first floor onward.
        this._levelGenerator.FloorCreated += this.OnFloorCreated;
        this._coinPool = new PrefabPool(this.CoinPrefab, 100, PrefabPool.RecyclingStrategy.Deactivate);
        this.GameContext.GameStarted += OnGameStarted;
    }

    protected void Start()
    {
        var coinPatternSpawn = new GameObject("Coin Pattern Spawner");
        coinPatternSpawn.transform.parent = this.transform;
        // GenerateCoinPattern relies on this spawner, so it can only be called after Start.
        this._coinPatternSpawner = coinPatternSpawn.AddComponent<CoinPatternSpawner>();
        this._coinPatternSpawner.PickupGenerator = this;
        this._coinPatternSpawner.SpawnEffectPrefab = this.CoinPatternSpawnEffectPrefab;
    }

    public LinkedList<CoinPickup> CoinPickups
    {
        get { return this._activeCoins; }
    }

    public LinkedList<Pickup> Pickups
    {
        get { return this._allActivePickups; }
    }

    private void OnGameStarted()
    {
        this.CoinFormationSpawnFrequency = 1f;
        this.PowerupSpawnFrequency = 1f;
        var profile = PlayerProfileRegistry.Instance.ActiveProfile;
        // Only an upgrade bought since the second-last game started counts as just upgraded; the
        // first matching powerup type is kept.
        if (profile.UpgradeInventory.LatestUpgradeTime >= profile.SecondLastPlayedGameStarted)
        {
            foreach (var pickup in this.PowerupPickups)
            {
                if (profile.UpgradeInventory.LatestUpgradeType == pickup.Type)
                {
                    this._justUpgradedThisPickup = pickup;
                    break;
                }
            }
        }
    }

    public void Restart(ITowerLayout pLayout)
    {
        this._towerLayout = pLayout;
        // Every pickup lies below 1e20, so this empties all three lists; the warnings flag
        // anything left behind.
        this.RecycleBelow(1e20f);

        if (this._allActivePickups.Count > 0)
        {
            Debug.LogWarning("Active pickups was non-empty after restart");
        }
        if (this._activeCoins.Count > 0)
        {
            Debug.LogWarning("Active coins was non-empty after restart");
        }
        if (this._activeNonrecyclables.Count > 0)
        {
            Debug.LogWarning("Active nonrecyclables was non-empty after restart");
        }

        // Pending timers from the previous run would otherwise fire into the new one.
        this.CancelInvoke("OnSpawnPickupTimer");
        this.CancelInvoke("OnSpawnExtraPickupTimer");

        this._generateCoinsOnNextFloor = this._towerLayout.StartFloor + 10;

        // Removing first means the handler is never attached twice; empty layouts get no powerup
        // timer at all.
        this.GameContext.Player.Movement.Jumped -= this.OnPlayerJumped;
        if (!(pLayout is EmptyTowerLayout))
        {
            this.GameContext.Player.Movement.Jumped += this.OnPlayerJumped;
            this._hasBegunPickupTimer = false;
        }
    }

    public void OnPlayerJumped()
    {
        if (this._hasBegunPickupTimer) return;

        // Unsubscribing after the first jump at or above floor 10 starts the timers exactly once
        // per run; a delay roll of 24 with frequency 2 fires after 12 s.
        if (GameContext.Player.transform.position.y >= this.GameContext.TowerLayout.GetHeightAtFloorLevel(10, true))
        {
            this.GameContext.Player.Movement.Jumped -= this.OnPlayerJumped;
            this._hasBegunPickupTimer = true;
        
            if (_justUpgradedThisPickup != null)
            {
                if (this.PowerupSpawnFrequency > 0f)
                    this.Invoke("OnSpawnPickupTimer", (UnityEngine.Random.Range(PickupGenerator.MinPowerUpSpawnDelayEarly, PickupGenerator.MaxPowerUpSpawnDelayEarly)) / this.PowerupSpawnFrequency);
            }            
            else if (this.PowerupSpawnFrequency > 0f)
                this.Invoke("OnSpawnPickupTimer", (UnityEngine.Random.Range(PickupGenerator.MinPowerUpSpawnDelay, PickupGenerator.MaxPowerUpSpawnDelay)) / this.PowerupSpawnFrequency);

            if (this.IsExtraPowerupSpawningEnabled)
                this.Invoke("OnSpawnExtraPickupTimer", (ExtraPowerupSpawnOffset) + ExtraPowerupSpawnDelay / this.PowerupSpawnFrequency);
        }       
    }

    public void OnSpawnPickupTimer()
    {
        // Clears any duplicate pending call so only one spawn happens per firing.
        this.CancelInvoke("OnSpawnPickupTimer");
        if (this.GameContext.IsGameOver)
        {
            return;
        }

        this.SpawnRandomPickup(true);
    }

    public void OnSpawnExtraPickupTimer()
    {
        this.CancelInvoke("OnSpawnExtraPickupTimer");
        if (this.GameContext.IsGameOver)
        {
            return;
        }

        this.SpawnRandomPickup(false);
        // The extra timer reschedules itself each time, independent of whether its pickup is
        // taken.
        this.Invoke("OnSpawnExtraPickupTimer", PickupGenerator.ExtraPowerupSpawnDelay / this.PowerupSpawnFrequency);
    }

    protected void ActivePickupVanished(Pickup pPickup)
    {
        // Detaching both events means a pickup that is taken and later vanishes reschedules the
        // primary timer only once.
        pPickup.Vanished -= this.ActivePickupVanished;
        pPickup.Taken -= this.ActivePickupVanished;
        if (this.PowerupSpawnFrequency > 0)
        {
            this.Invoke("OnSpawnPickupTimer", (UnityEngine.Random.Range(PickupGenerator.MinPowerUpSpawnDelay, PickupGenerator.MaxPowerUpSpawnDelay)) / this.PowerupSpawnFrequency);
        }
    }

    private void Update()
    {
        this.RecycleBelow(this._levelGenerator.LowBound);
    }

    private void RecycleBelow(float pHeight)
    {
        // Destroyed Unity objects compare equal to null, so removed pickups are dropped here too.
        while (this._allActivePickups.Count > 0 && (this._allActivePickups.First.Value == null || this._allActivePickups.First.Value.Position.y <= pHeight))
        {
            this._allActivePickups.RemoveFirst();
        }

        LinkedListNode<CoinPickup> coinNode = this._activeCoins.First;
        while (coinNode != null)
        {
            if (coinNode.Value.Position.y <= pHeight)
            {
                if (this.RecycleUntakenCoin != null && !coinNode.Value.HasBeenTaken)
                {
                    this.RecycleUntakenCoin(coinNode.Value.Position.y);
                }

                LinkedListNode<CoinPickup> current = coinNode;
                // Advances before Remove, since the removed node's Next is no longer usable.
                coinNode = coinNode.Next;
                this._coinPool.Recycle(current.Value);
                this._activeCoins.Remove(current);
            }
            else
            {
                coinNode = coinNode.Next;
            }
        }

        while (this._activeNonrecyclables.Count > 0 && this._activeNonrecyclables.First.Value.Position.y <= pHeight)
        {
            Pickup next = this._activeNonrecyclables.First.Value;
            this._activeNonrecyclables.RemoveFirst();
            // A primary powerup passed without being taken or vanishing still holds this handler;
            // calling it first keeps the primary timer cycle going before the object is destroyed.
            if (next.IsPowerup && next.Vanished != null && Array.IndexOf(next.Vanished.GetInvocationList(), (Action<Pickup>)this.ActivePickupVanished) >= 0)
                this.ActivePickupVanished(next);
            Destroy(next.gameObject);
        }
    }

    /// <summary>
    /// Moves powerups off screen instead of recycling them, leaving removal to the next
    /// RecycleBelow.
    /// </summary>
    public void HidePowerupsBelow(float pHeight)
    {
        foreach (var pickup in this._allActivePickups)
        {
            if (pickup.IsPowerup)
            {
                if (pickup.Position.y < pHeight)
                {
                    pickup.Position = OffscreenPosition;
                }
            }
        }
    }

    /// <summary>
    /// The range is half-open: coins at pBottom are hidden, coins at pTop are not.
    /// </summary>
    public void HideCoinsBetween(float pBottom, float pTop)
    {
        foreach (var coin in this._activeCoins)
        {
            if (coin.Position.y >= pBottom)
            {
                if (coin.Position.y < pTop)
                {
                    coin.Position = OffscreenPosition;
                }
            }
        }
    }

    public bool HasUntakenCoinsBetween(float pBottom, float pTop)
    {
        foreach (var coin in this._activeCoins)
        {
            if (coin.HasBeenTaken)
            {
                continue;
            }
            if (coin.Position.y >= pBottom)
            {
                if (coin.Position.y < pTop)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public CoinPickup GenerateCoin(Vector2 pPosition)
    {
        int random = this.GetRandomCoinValue(pPosition.y);
        if (random > 0)
        {
            return this.GenerateCoinWithValue(pPosition, random);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns 1 to 3; with triple 0.1 and double 0.3 both unlocked, t below 0.1 gives 3, below 0.4
    /// gives 2, otherwise 1.
    /// </summary>
    public int GetRandomCoinValue(float pHeight)
    {
        int doubleupgrade = PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel(Upgrades.CoinValue);
        CoinValueUpgradeData data = this.CoinValueUpgrades[doubleupgrade];
        int level = this._towerLayout.GetFloorLevelAtHeight(pHeight);
        int random = 0;

        double doubleProb = 0;
        double tripleProb = 0;

        if (level >= data.DoubleMinimumFloor)
        {
            doubleProb = data.DoubleProbability;
        }
        if (level >= data.TripleMinimumFloor)
        {
            tripleProb = data.TripleProbability;
        }
        var t = UnityEngine.Random.value;
        // Triple is tested first and double's band sits above it, so the two probabilities add up.
        if (t < tripleProb)
        {
            random = 3;
        }
        else if (t < tripleProb + doubleProb)
        {
            random = 2;
        }
        else
        {
            random = 1;
        }
        return random;
    }

    public CoinPickup GenerateCoinWithValue(Vector2 pPosition, int pValue)
    {
        if (pValue == 1)
        {
            return this.GenerateCoinWithType(pPosition, CoinType.x1);
        }
        else if (pValue == 2)
        {
            return this.GenerateCoinWithType(pPosition, CoinType.x2);
        }
        else if (pValue == 3)
        {
            return this.GenerateCoinWithType(pPosition, CoinType.x3);
        }
        else
        {
            throw new ArgumentOutOfRangeException("pValue");
        }
    }

    public CoinPickup GenerateCoinWithType(Vector2 pPosition, CoinType pType)
    {
        CoinPickup coin = this._coinPool.Take() as CoinPickup;
        
        // The coin joins both lists, so it is counted as a coin and as a general pickup.
        coin.ResetAndPlace(this.GameContext, pPosition, this._myTransform, pType);
        
        this._activeCoins.AddLast(coin);
        this._allActivePickups.AddLast(coin);
        return coin;
    }

	public void GenerateCoinPattern(Vector2 pPosition, CoinPattern pPattern)
	{
	    this._coinPatternSpawner.SpawnPattern(pPattern, pPosition, 0f);
	}
	
    protected void OnFloorCreated(Floor pFloor)
    {
        if (this._towerLayout == null)
        {
            return;
        }

        // Coins appear only when the pool can supply one and the floor has reached the threshold
        // level.
        if (this._coinPool != null && this._coinPool.CanTake && pFloor.OriginalLevel >= this._generateCoinsOnNextFloor)
        {
            // Formation offsets are applied from the floor's horizontal centre, 1.4 above its
            // surface.
            Vector2 spawnPositition = new Vector2((pFloor.Left + pFloor.Right) / 2, pFloor.Height + 1.4f);
            EVDAFEN.CoinFormation formation;
            if (this._towerLayout.GetCoinFormationForFloor(pFloor, out formation))
            {
                foreach (Vector2 position in formation.Positions)
                {
                    this.GenerateCoin(spawnPositition + position);
                }
            }
            if (this.CoinFormationSpawnFrequency > 0f)
                this._generateCoinsOnNextFloor += Mathf.Max(1, (int) (UnityEngine.Random.Range(4, 12) / this.CoinFormationSpawnFrequency));
        }
    }

    protected bool PlayerHasUnlockedAnyPowerups
    {
        get
        {
            foreach (Pickup powerup in this.PowerupPickups)
            {
                if (powerup.IsUnlocked)
                {
                    return true;
                }
            }
            return false;
        }
    }

    protected Pickup GetNextPickup()
    {
        if (this._justUpgradedThisPickup != null)
        {
            Pickup myPickup = this._justUpgradedThisPickup;
            this._justUpgradedThisPickup = null;
            return myPickup;
        }

        bool guaranteePickupBelow = this.GameContext.Player.Movement.Position.y < this.GameContext.TowerLayout.GetHeightAtFloorLevel(this.GuaranteePickupsBelowFloorLevel, true);
        guaranteePickupBelow = true;
        if (guaranteePickupBelow)
        {
            List<Pickup> pickups = new List<Pickup>();

            foreach (Pickup pickup in this.PowerupPickups)
            {
                if (pickup.IsUnlocked)
                    pickups.Add(pickup);
            }
            if (pickups.Count > 0)
                return pickups.Choose();
            
            return null;
        }
        else
        {
            return this.PowerupPickups.Choose();
        }
    }

    protected void SpawnRandomPickup(bool pIsPrimary)
    {
        if (this.PowerupPickups.Length > 0)
        {
            Pickup choice = GetNextPickup();
            if (choice != null)
            {
                // New powerups appear 25 units above the tracking camera.
                Pickup result = this.CreatePickup(this.GameContext.TrackingCamera.transform.position.y + 25, choice);
                if (result != null && pIsPrimary)
                {
                    // Only primary pickups drive the next primary timer through these events.
                    result.Vanished += this.ActivePickupVanished;
                    result.Taken += this.ActivePickupVanished;
                }
            }
        }
    }

    protected Pickup CreatePickup(float pHeight, Pickup choice)
    {
        Vector2 position = new Vector2(0, pHeight);
        // Powerups are fresh clones of the chosen prefab, not pooled objects.
        Pickup pickup = GameObject.Instantiate(choice) as Pickup;
        if (pickup != null)
        {
            pickup.ResetAndPlace(this.GameContext, position, this._myTransform);
            this.RegisterPickup(pickup);
        }
        return pickup;
    }

    public void RegisterPickup(Pickup pPickup)
    {
        this._activeNonrecyclables.AddLast(pPickup);
        this._allActivePickups.AddLast(pPickup);
    }
}

[Serializable]
public class CoinValueUpgradeData
{
    public float DoubleProbability;
    public int DoubleMinimumFloor;
    public float TripleProbability;
    public int TripleMinimumFloor;
}
