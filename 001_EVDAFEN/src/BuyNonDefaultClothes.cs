/*
 * Completes when the number of unlocked colors for the chosen slot (shirt or pants) grows past the
 * count captured at Awake. The check runs only when OnLeftMyStuff is called, not on game events.
 * IsPossibleToComplete reports whether the database still has more purchasable items for the slot
 * than are unlocked.
 */
using UnityEngine;
using EVDAFEN;

public class BuyNonDefaultClothes : Stunt
{
    public enum ClothingSlot { Pants, Shirt }
    public ClothingSlot Slot;

    protected int _startUnlockedItems;

    protected void Awake()
    {
        // This Awake hides the base one, so the base initialization only runs through this
        // explicit call.
        base.Awake();
        // The baseline is taken once, when the object awakes. Items unlocked before then never
        // count.
        _startUnlockedItems = CountUnlockedItems();
    }
    
    protected int CountUnlockedItems()
    {
        var profile = PlayerProfileRegistry.Instance.ActiveProfile;
        
        if(Slot == ClothingSlot.Shirt)
        {
            return profile.ClothingInventory.ShirtColors.Count;
        }
        else if(Slot == ClothingSlot.Pants)
        {
            return profile.ClothingInventory.PantsColors.Count;
        }

        // Reached only for values outside the two declared slots.
        return 0;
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
            if(Slot == ClothingSlot.Shirt)
            {
                // With 8 purchasable shirts and 8 unlocked, this returns false, and
                // StuntManager.ActivateStunt then abandons the stunt and raises its complete
                // count.
                return ScriptableDatabase<ClothesDatabase>.Instance
                    .GetTotalPurchasableCount(ClothesDatabase.ClothingSlot.Shirt) > CountUnlockedItems();
            }
            else if(Slot == ClothingSlot.Pants)
            {
                return ScriptableDatabase<ClothesDatabase>.Instance
                    .GetTotalPurchasableCount(ClothesDatabase.ClothingSlot.Pants) > CountUnlockedItems();
            }
            return false;
        }
    }
    
    public override void OnLeftMyStuff()
    {
        // Any increase counts; going from 3 to 4 unlocked items completes the stunt.
        if(CountUnlockedItems() > _startUnlockedItems)
        {
            Complete();
        }
    }
}
