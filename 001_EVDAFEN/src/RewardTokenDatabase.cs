/*
 * Keeps the reward-token prize table and chooses which prize a player gets. After load, PostLoad
 * merges every reward set listed in the branding manifest into Rewards. GetAppropriateReward first
 * hands out the FixedRewards ids in order, tracked by a counter on the profile, and then falls
 * back to GetRandomReward. That method makes a weighted pick that skips boosters the active
 * profile already owns.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class RewardTokenDatabase : ScriptableDatabase<RewardTokenDatabase>
{
    [Serializable]
    public class Reward
    {
        public string Id;
        public float ProbabilityWeight;
        public RewardType Type;
        public string ItemIdOrCount;
        public string ItemStringId;
        public tk2dSpriteCollectionData IconCollection;
        public string IconId;
        public AudioClip OpenSound;
    }
    
    public enum RewardType
    {
        None,
        Coins,
        Booster,
        Collectible,
        BonusRewardTokens,
        InstantKickback
    }

    public string[] FixedRewards;

    public Reward[] Rewards
    {
        get; private set;
    }

    protected override void PostLoad()
    {
        var allRewards = new List<Reward>();
        foreach ( var set in BrandingManifest<IcyTowerBranding>.Instance.RewardTokenRewardSets )
        {
            allRewards.AddRange(set.Rewards);
        }
        Rewards = allRewards.ToArray();
    }
    
    /// <summary>
    /// Example: with FixedRewards {"a","b"} and a counter of 0, reward "a" is returned and the
    /// counter becomes 1; at 2 or more every call is random. The counter advances before the
    /// lookup, so an id that is not found is still consumed.
    /// </summary>
    public Reward GetAppropriateReward(PlayerProfile pProfile)
    {
        if ( pProfile.FixedTokenRewardsCollectedCount >= FixedRewards.Length )
        {
            // we're through the fixed rewards
            return GetRandomReward();
        }

        string fixedRewardId = FixedRewards[pProfile.FixedTokenRewardsCollectedCount];
        pProfile.FixedTokenRewardsCollectedCount++;
        foreach ( Reward reward in Rewards )
        {
            if ( reward.Id == fixedRewardId )
            {
                return reward;
            }
        }

        Debug.LogWarning(string.Format("Can't find fixed token reward {0}, returning random reward instead", fixedRewardId));
        return GetRandomReward();
    }
    
    public Reward GetRandomReward()
    {
        BoosterInventory inventory = PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory;
        var eligibleRewards = new List<Reward>();
        foreach ( Reward reward in Rewards )
        {
            // For boosters, ItemIdOrCount is used as the booster id in the inventory.
            if ( reward.Type == RewardType.Booster && inventory.GetCount(reward.ItemIdOrCount) > 0 )
            {
                // don't give boosters that we already have (player can buy more instead:])
                continue;
            }
            eligibleRewards.Add(reward);
        }

        // just a standard probability weighted random choice
        float probabilityWeightSum = 0;
        foreach ( Reward reward in eligibleRewards )
        {
            probabilityWeightSum += reward.ProbabilityWeight;
        }
        
        // Example: weights 1 and 3 give a sum of 4; a roll of 2.5 becomes 1.5 after the first
        // reward and -1.5 after the second, so the second is chosen.
        float theRandom = UnityEngine.Random.Range(0f, probabilityWeightSum);
        foreach ( Reward reward in eligibleRewards )
        {
            theRandom -= reward.ProbabilityWeight;
            if ( theRandom <= 0f )
            {
                return reward;
            }
        }

        // Reached when no reward is eligible: the sum is 0, the roll is 0 and the loop has nothing
        // to walk. The returned Reward has Type None, its enum default.
        return new Reward();
    }
}
