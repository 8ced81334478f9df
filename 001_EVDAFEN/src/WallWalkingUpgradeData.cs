/*
 * Per-level wall-walking settings that WallWalkingPickup reads to set up the power and its extras.
 */
using System;

[Serializable]
public class WallWalkingUpgradeData
{
	public float Duration = 5f;
	public float Speed = 5;
	public bool MediumMagnet;
	public bool DoubleCoinValue;
	public bool SpawnCoins;
	public bool SpawnRedCoins;
}
