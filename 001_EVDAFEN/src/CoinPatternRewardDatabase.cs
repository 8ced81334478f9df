/*
 * Holds weighted coin-pattern rewards per level and picks one at random. Levels past the last
 * reuse the last level. A negative level or a weight sum of zero or less yields null.
 */
using UnityEngine;
using EVDAFEN;

public class CoinPatternRewardDatabase : ScriptableDatabase<CoinPatternRewardDatabase>
{
	[System.Serializable]
	public class RewardEntry
	{
		public CoinPattern Pattern;
		public float ProbabilityWeight = 1.0f;
	}
	
	[System.Serializable]
	public class Level
	{
		public RewardEntry[] Rewards;
	}
	
	public Level[] Levels;
	
	public int LevelCount { get { return Levels.Length; } }
	
	public RewardEntry GetRandomEntryFromLevel(int pLevel)
	{
		// Invalid level?
		if(pLevel < 0) return null;
		
		// Clamp the level down to the last level.
		pLevel = Mathf.Min(pLevel, Levels.Length - 1);
		
		RewardEntry[] entries = Levels[pLevel].Rewards;
		float weightSum = 0;
		foreach(RewardEntry e in entries)
			weightSum += e.ProbabilityWeight;
	
		// Cannot determine probability.
		if(weightSum <= 0) return null;
		
		// Walks the cumulative weights. With weights 1 and 3 (sum 4) and a scaled value of 2.5, it
		// becomes 1.5 after the first entry and -1.5 after the second, so the second entry is
		// returned.
		float random = Random.value * weightSum;
		foreach(RewardEntry e in entries) {
			random -= e.ProbabilityWeight;
			if(random <= 0) return e;
		}
		return null;
	}
}
