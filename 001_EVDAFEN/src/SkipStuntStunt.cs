/*
 * Stunt completed when the player skips any other stunt; skipping this one does not count.
 */
using UnityEngine;

public class SkipStuntStunt : Stunt {

	protected override void OnGameStarted ()
	{
	}

	protected override void OnGameEnded ()
	{
	}
	
	public override void OnSkippedStunt (Stunt pStunt)
	{
		if(!IsCompleted && pStunt != this)
		{
			Complete();
		}
	}
}
