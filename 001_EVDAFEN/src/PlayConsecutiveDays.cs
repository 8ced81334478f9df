/*
 * Stunt that completes at game start when the active profile already has at least DaysToPlay
 * consecutive days played.
 */
using UnityEngine;

public class PlayConsecutiveDays : Stunt
{
	public int DaysToPlay;
	
	protected override void OnGameStarted ()
	{
		if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.ConsecutiveDaysPlayed >= DaysToPlay)
		{
			Complete();
		}		
	}
	
	protected override void OnGameEnded ()
	{
	}
}
