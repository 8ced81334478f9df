/*
 * Holds the stunt prefabs and buyout cost settings. After load, PostLoad builds AllStunts from the
 * non-null Stunts plus branding-supplied extras inserted at their given positions, and FindStunt
 * searches AllStunts.
 */
using EVDAFEN;
using UnityEngine;

public class StuntDatabase : ScriptableDatabase<StuntDatabase> {

    public Stunt[] Stunts;
    public int BuyoutCoinCostBase;
    public int BuyoutCoinCostPerPoint;

    public Stunt[] AllStunts;

    protected override void PostLoad()
    {
        var extra = BrandingManifest<IcyTowerBranding>.Instance.ExtraStunts;
        if ( extra == null )
        {
            // Without branding extras, AllStunts is just Stunts with the null slots removed.
            AllStunts = System.Array.FindAll(Stunts, pStunt => pStunt != null);
            return;
        }

        var stunts = new System.Collections.Generic.List<Stunt>();
        foreach ( var stunt in Stunts )
        {
            if ( stunt != null )
            {
                stunts.Add(stunt);
            }
        }

        // Entries are inserted in order, so each Position counts earlier inserts, and it must lie
        // between 0 and the list's current count or Insert throws. Example: A,B,C with (X,1) then
        // (Y,0) gives Y,A,X,B,C.
        foreach ( var extraEntry in extra.Entries )
        {
            if ( extraEntry.Stunt != null )
            {
                stunts.Insert(extraEntry.Position, extraEntry.Stunt);
            }
        }
        
        AllStunts = stunts.ToArray();
    }

    public Stunt FindStunt(string pId)
    {
        foreach ( Stunt stunt in AllStunts )
        {
            if ( stunt.Id == pId )
            {
                return stunt;
            }
        }
		return null;
    }
}
