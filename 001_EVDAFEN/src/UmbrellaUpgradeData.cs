/*
 * Per-level umbrella settings, passed to the umbrella power on pickup.
 */
using System;

[Serializable]
public class UmbrellaUpgradeData
{
	public bool MediumMagnet;
	public float Height = 35;
	public float Speed = 45;
}
