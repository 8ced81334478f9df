/*
 * Holds the serialized collectible definitions in a lazily loaded singleton asset and answers
 * lookups by id, the entry count and a display-ordered listing sorted by SortOrder, then by
 * localized name.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;

public class CollectibleDatabase : ScriptableDatabase<CollectibleDatabase>
{
    [Serializable]
    public class CollectibleData
    {
        public string Id;
        public string RewardTokenIconId;
        public string NameStringId;
        public string DescriptionStringId;
        public int SortOrder;
    }

    public CollectibleData[] Collectibles;

    public int GetAvailableCollectibleCount()
    {
        return Collectibles.Length;
    }

    /// <summary>
    /// Builds and sorts a fresh copy on every access: lower SortOrder comes first, and ties are
    /// broken by the localized names. Example: (1,"Bell"), (0,"Zed"), (1,"Apple") yields Zed,
    /// Apple, Bell.
    /// </summary>
    public IEnumerable<CollectibleData> SortedCollectibles
    {
        get
        {
            var list = new List<CollectibleData>(Collectibles);
            list.Sort((lhs, rhs) =>
                {
                    return lhs.SortOrder == rhs.SortOrder
                         ? LanguageManager.Instance.GetText(lhs.NameStringId).CompareTo(LanguageManager.Instance.GetText(rhs.NameStringId))
                         : lhs.SortOrder.CompareTo(rhs.SortOrder);
                }
            );
            return list;
        }
    }

    public CollectibleData GetCollectible(string pId)
    {
        // Linear scan in which the first matching Id wins; null comes back when nothing matches.
        foreach ( CollectibleData data in Collectibles )
        {
            if ( data.Id == pId )
            {
                return data;
            }
        }
        return null;
    }
}
