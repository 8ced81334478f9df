/*
 * A counter whose displayed value is the game context's score this round.
 */
using UnityEngine;

public class ScoreCounter : NumericCounter
{
	public GameContext GameContext;

	protected override int Value
	{
		get { return GameContext.ScoreThisRound; }
	}
}
