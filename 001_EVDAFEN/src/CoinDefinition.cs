/*
 * Per coin type settings: clip name, value and pickup sounds.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinDefinition
{
	public CoinType Type;
	public string Clip = "Idle";
	public int Value;
	public AudioClip[] PickupSounds;
}
