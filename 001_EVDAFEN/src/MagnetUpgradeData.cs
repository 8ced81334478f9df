/*
 * Per-level magnet settings, with default radius 4 and duration 10.
 */
using System;

[Serializable]
public class MagnetUpgradeData
{
	public bool DoubleCoin;
	public bool SuperStrong;
	public float AttractRadius = 4;
	public float Duration = 10;
}
