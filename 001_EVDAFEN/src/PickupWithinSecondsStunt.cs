/*
 * Stunt completed when Pickups powerups are collected within a span of Seconds during one game.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupWithinSecondsStunt : Stunt
{
	public int Pickups;
	public float Seconds;
	List<float> PickupTimes;
	
	protected override void OnGameStarted ()
	{
		PickupTimes = new List<float>();
		_gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;				
	}
	
	protected override void OnGameEnded ()
	{
		_gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;	
	}
	
	void OnCollectedPickup(EVDAFEN.Upgrades pPickup)
	{
		if ( pPickup == EVDAFEN.Upgrades.None )
			return;
		
		// The newest time goes first, so index Pickups - 1 is the oldest of the latest Pickups
		// pickups; e.g. with Pickups 3 and times 10, 12 and 14 the span is 14 - 10 = 4.
		PickupTimes.Insert(0, Time.time);
		
		if(PickupTimes.Count < Pickups)
			return;
		
		float elapsedTime = Time.time - PickupTimes[Pickups - 1];
		if(!IsCompleted && elapsedTime <= Seconds)
		{
			Complete();
		}
	}
}
