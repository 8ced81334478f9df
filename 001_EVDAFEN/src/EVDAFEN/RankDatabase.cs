using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The ranks: stunt points and coin reward per level. Levels past the last rank repeat the last
	/// rank's points and reward and keep its name.
	/// </summary>
	public class RankDatabase : ScriptableDatabase<RankDatabase>
	{
		private const string RankStringIdPrefix = "pl_rank_";

		// Stunt points needed to go from each level to the next.
		public int[] Levels;
		// Coins given when leaving each level.
		public int[] CoinRewards;

		/// <summary>
		/// The coins given on rising from pLevel to the next level.
		/// </summary>
		public int GetCoinReward(int pLevel)
		{
			if (CoinRewards == null || CoinRewards.Length == 0)
			{
				return 0;
			}
			return CoinRewards[Mathf.Clamp(pLevel, 0, CoinRewards.Length - 1)];
		}

		/// <summary>
		/// "pl_rank_&lt;n&gt;", n being pLevel clamped to the ranks there are.
		/// </summary>
		public string GetLevelRankStringId(int pLevel)
		{
			return RankStringIdPrefix + Mathf.Clamp(pLevel, 0, Levels.Length - 1);
		}

		/// <summary>
		/// The total stunt points at which pLevel ends, e.g. with Levels {3, 5}: 3 for level 0, 8 for
		/// level 1, 13 for level 2.
		/// </summary>
		public int GetXpToLevelUpFromLevel(int pLevel)
		{
			int total = 0;
			for (int level = 0; level <= pLevel; level++)
			{
				total += Levels[Mathf.Min(level, Levels.Length - 1)];
			}
			return total;
		}
	}
}
