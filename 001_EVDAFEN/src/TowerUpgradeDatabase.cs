/*
 * Returns upgrade data from the first TowerUpgrade whose DataType is exactly T, not a subclass of
 * it. If none matches, it throws IndexOutOfRangeException.
 */
using UnityEngine;
using EVDAFEN;
using System;

public class TowerUpgradeDatabase : ScriptableDatabase<TowerUpgradeDatabase>
{
	public TowerUpgrade[] TowerUpgrades;

	public T GetUpgradeData<T> () where T : class
	{
		foreach(TowerUpgrade upgrade in TowerUpgrades)
		{
			if(typeof(T).Equals(upgrade.DataType))
			{
				return upgrade.GetUpgradeData<T>();
			}
		}
		
		throw new IndexOutOfRangeException("TowerUpgrade datatype was not found " + typeof(T));
	}
}
