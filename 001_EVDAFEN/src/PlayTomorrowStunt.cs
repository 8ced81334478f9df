/*
 * Stunt that completes at a game start when at least one full day has passed, by local clock,
 * since this stunt's recorded start time. If no start time is recorded, it does nothing.
 */
using UnityEngine;
using System;
using EVDAFEN;

public class PlayTomorrowStunt : Stunt {

	protected override void OnGameStarted ()
	{
		DateTime? started = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.GetStarted(this.Id);			    
		if(started.HasValue)
		{
			DateTime startTime = started.Value;
			DateTime nowTime = DateTime.Now;
		    TimeSpan timeSpan = nowTime - startTime;
			if(timeSpan.TotalDays >= 1)
			{
				Complete();
			}
		}
	}
	
	protected override void OnGameEnded ()
	{
	}
}
