/*
 * Completes when the number of owned hats exceeds the count captured at Awake. The check runs only
 * when OnLeftMyStuff is called. IsPossibleToComplete is false once every purchasable hat is owned.
 */
using UnityEngine;
using EVDAFEN;

public class BuyNonDefaultHatStunt : Stunt
{
    protected int _startUnlockedItems;

    protected void Awake()
    {
        // This Awake hides the base one, so the base initialization runs only through this call.
        base.Awake();
        _startUnlockedItems = CountUnlockedItems();
    }
    
    protected int CountUnlockedItems()
    {
        var profile = PlayerProfileRegistry.Instance.ActiveProfile;
        
        return profile.ClothingInventory.Hats.Count;
    }
    
    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
    }

    public override bool IsPossibleToComplete 
    {
        get
        {
            // The comparison is strictly greater, so owning every purchasable hat makes the stunt
            // impossible.
            return ScriptableDatabase<HatDatabase>.Instance
                .GetTotalPurchasableCount() > CountUnlockedItems();
        }
    }

    public override void OnLeftMyStuff()
    {
        if(CountUnlockedItems() > _startUnlockedItems)
        {
            Complete();
        }
    }
}
