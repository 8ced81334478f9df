/*
 * Tower upgrade that returns the SlowerCollapseUpgradeData entry indexed directly by the active
 * profile's upgrade level for T, counting from 0.
 */
using UnityEngine;
using System;

public class SlowerCollapseTowerUpgrade : TowerUpgrade {

	public SlowerCollapseUpgradeData[] UpgradeData;

	public SlowerCollapseTowerUpgrade()
	{
		_dataType = typeof(SlowerCollapseUpgradeData);
	}
	
	public override T GetUpgradeData<T> () 
	{
		int level = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel<T>();
		return (T)Convert.ChangeType(UpgradeData[level], typeof(T));
	}
}

[System.Serializable]
public class SlowerCollapseUpgradeData
{
	/// <summary>
	/// New entries start at 27 seconds unless changed in the inspector.
	/// </summary>
	public float Seconds = 27f;
}
