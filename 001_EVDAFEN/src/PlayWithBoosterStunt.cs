/*
 * Stunt completed at game start when every ID in BoosterIDs is among the game's enabled boosters.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayWithBoosterStunt : Stunt {
	public string[] BoosterIDs;
	
	protected override void OnGameStarted ()
	{	
		List<string> gameEnabledBoosterIds = new List<string>();
		foreach(string boosterId in _gameContext.CurrentGameParameters.EnabledBoosters)
		{
			gameEnabledBoosterIds.Add(boosterId);
		}
		
		// An empty BoosterIDs array passes this check, so any game completes the stunt.
		foreach(string neededBoosterId in BoosterIDs)
		{
			if(!gameEnabledBoosterIds.Contains(neededBoosterId))
				return;
		}
		
		if(!IsCompleted)
		{
			Complete();
		}
	}
	
	protected override void OnGameEnded ()
	{
	}
}
