/*
 * Base asset for tower upgrades: the shown subclasses set _dataType in their constructors and
 * override GetUpgradeData, which returns null here.
 */
using UnityEngine;
using System;

public class TowerUpgrade : ScriptableObject
{
	protected Type _dataType;

	public Type DataType
	{
		get { return _dataType; }
	}

	public virtual T GetUpgradeData<T> () where T : class
	{
		return null;
	}
}
