using UnityEngine;

// StaticTowerSkinCollection is a ScriptableObject asset which should not be
// directly instantiated in code: use Resources.Load to load it.
public class StaticTowerSkinCollection : ScriptableObject
{
    public TowerSkinManifest[] Skins;
        
    public TowerSkinManifest GetSkin(string pId)
    {
        foreach ( var skinConfig in Skins )
        {
            if ( skinConfig.Id == pId )
            {
                return skinConfig;
            }
        }
        return null;
    }
}
