/*
 * Tower upgrade that returns the UpgradeData entry selected by the active profile's upgrade level
 * for T.
 */
using UnityEngine;
using System;

public class IncreasedStartFloorTowerUpgrade : TowerUpgrade {

	public IncreasedStartFloorUpgradeData[] UpgradeData;

	public IncreasedStartFloorTowerUpgrade()
	{
		_dataType = typeof(IncreasedStartFloorUpgradeData);
	}
	
	public override T GetUpgradeData<T> () 
	{
		int level = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel<T>();
		// The level is used directly as an index, so UpgradeData needs an entry for each reachable
		// level, counting from 0.
		return (T)Convert.ChangeType(UpgradeData[level], typeof(T));
	}
}

[System.Serializable]
public class IncreasedStartFloorUpgradeData 
{	
	public int StartFloor;
}
