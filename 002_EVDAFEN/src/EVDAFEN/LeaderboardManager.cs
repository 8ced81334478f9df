/*
 * Keeps one leaderboard's scores in memory, ordered best-first and capped. Also holds two
 * leaderboard managers whose methods do nothing and whose InternalCreateLeaderboard yields null.
 * AddEntry inserts or updates an entry and then re-sorts and truncates, so after every add
 * _entries is in sort order and at most MaximumEntries long. The best-score getters rely on that
 * order. LocalizedName looks up the display name through LanguageManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Leaderboard service: opens the leaderboard dialog and submits scores. Instance is made once
	/// and picks the implementation for the platform.
	/// </summary>
	public abstract class LeaderboardManager
	{
		private static LeaderboardManager _instance;

		public static LeaderboardManager Instance
		{
			get
			{
				if (null == _instance)
				{
					if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						_instance = new GameCenterLeaderboardManager();
					}
					else
					{
						_instance = new DummyLeaderboardManager();
					}
				}

				return _instance;
			}
		}

		/// <summary>
		/// Connects to the service; nothing to do unless a platform needs it.
		/// </summary>
		public virtual void Initialize()
		{
		}

		public abstract void OpenLeaderboardDialog();

		public abstract void OpenLeaderboardDialog(string pLeaderboardId);

		public abstract void SubmitScore(Leaderboard pLeaderboard, string pName, int pScore);

		protected abstract Leaderboard InternalCreateLeaderboard(string pLeaderboardId);
	}

	/**
	 * Leaderboard manager that does nothing; used where no leaderboard service is available.
	 * InternalCreateLeaderboard returns null.
	 */
	public class DummyLeaderboardManager : LeaderboardManager
	{
	    public DummyLeaderboardManager()
		{
		}

        public override void OpenLeaderboardDialog()
        {
        }

		public override void OpenLeaderboardDialog(string pLeaderboardId)
		{
		}

		public override void SubmitScore(Leaderboard pLeaderboard, string pName, int pScore)
		{
		}
	
		protected override Leaderboard InternalCreateLeaderboard(string pLeaderboardId)
		{
			return null;
		}
	}

    /// <summary>
    /// Behaves exactly like DummyLeaderboardManager: every call returns at once and no Leaderboard
    /// is created.
    /// </summary>
    public class GameCenterLeaderboardManager : LeaderboardManager
    {
        public GameCenterLeaderboardManager()
        {
        }

        public override void OpenLeaderboardDialog()
        {
        }

        public override void OpenLeaderboardDialog(string pLeaderboardId)
        {
        }

        public override void SubmitScore(Leaderboard pLeaderboard, string pName, int pScore)
        {
        }

        protected override Leaderboard InternalCreateLeaderboard(string pLeaderboardId)
        {
            return null;
        }
    }

    /// <summary>
    /// Leaderboard holds information about a singular leaderboard.
    /// </summary>
    public class Leaderboard
    {
        /// <summary>
        /// Mutated in place by AddEntry, so an Entry returned by GetBestScore can change score or
        /// position after later adds.
        /// </summary>
        public class Entry
        {
            public string PlayerName;
            public int Score;
            public bool IsLocalScore;
        }

        /// <summary>
        /// Describes the sort direction - higher is better, or lower is better.
        /// </summary>
        public enum SortDirection
        {
            HigherIsBetter,
            /// <summary>
            /// Lower scores rank first.
            /// </summary>
            LowToHigh,
        }

        /// <summary>
        /// The default sort direction is higher is better.
        /// </summary>
        public SortDirection ScoreSortDirection = SortDirection.HigherIsBetter;

        public string Id = string.Empty;
        public string NameStringID = string.Empty;
        /// <summary>
        /// Applied on every AddEntry; entries pushed past it are dropped for good, and a change
        /// takes effect only at the next add. Must not be negative, since RemoveRange would then
        /// reject the index.
        /// </summary>
        public int MaximumEntries = 30;
        /// <summary>
        /// When false, a player name holds a single entry, and a new score replaces the old one
        /// even if it is worse.
        /// </summary>
        public bool AllowMultipleScoresPerUser;

        #region Cruft
        protected List<Entry> _entries = new List<Entry>();
        #endregion

        #region API
        /// <summary>
        /// Return the best score by sort direction.
        /// </summary>
        /// <returns></returns>
        public Entry GetBestScore()
        {
            // Index 0 is the best entry because each AddEntry re-sorts; null when empty.
            if (_entries.Count > 0)
            {
                return _entries[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the best local score.
        /// </summary>
        /// <returns></returns>
        public Entry GetBestLocalScore()
        {
            foreach (Entry e in _entries)
            {
                if (e.IsLocalScore)
                {
                    return e;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the best score by player name.
        /// </summary>
        /// <returns>The best score by name, or the "worst case score" for the leaderboard if no score is found.</returns>
        /// <param name="pPlayerName">The player name string to search for.</param>
        public int GetBestScoreByName(string pPlayerName)
        {
            // The first match is the player's best because of the sort; with no match the worst
            // possible value comes back, 0 for HigherIsBetter and int.MaxValue otherwise.
            foreach (Entry e in _entries)
            {
                if (e.PlayerName == pPlayerName)
                {
                    return e.Score;
                }
            }

            return (ScoreSortDirection == SortDirection.HigherIsBetter) ? 0 : int.MaxValue;
        }
        #endregion

        #region Helpers
        // Slightly less icky way to do sorting from anonymous function, at the expense of allocating two delegates
        static Comparison<Entry> compareHighToLow = (Entry a, Entry b) => {return b.Score - a.Score;};
        /// <summary>
        /// Comparers by subtraction: with b.Score 10 and a.Score 3, compareHighToLow returns 7,
        /// placing b first. List.Sort is not stable, so tied scores may swap order between adds.
        /// </summary>
        static Comparison<Entry> compareLowToHigh = (Entry a, Entry b) => {return a.Score - b.Score;};

        /// <summary>
        /// Sorts and then truncates our entries by MaximumEntries
        /// </summary>
        void SortAndTruncate()
        {
            if (ScoreSortDirection == SortDirection.HigherIsBetter)
            {
                _entries.Sort(compareHighToLow);
            }
            else
            {
                _entries.Sort(compareLowToHigh);
            }

            if (_entries.Count > MaximumEntries)
            {
                // Example: with MaximumEntries 30 and 31 entries, the one entry at index 30, the
                // worst, is removed.
                _entries.RemoveRange(MaximumEntries, _entries.Count - MaximumEntries);
            }
        }
        #endregion

        /// <summary>
        /// Adds the entry.
        /// </summary>
        /// <param name="pName">Player's name.</param>
        /// <param name="pScore">Score.</param>
        /// <param name="pIsLocal">If set to <c>true</c> indicates this score is the local player's score.</param>
        public void AddEntry(string pName, int pScore, bool pIsLocal)
        {
            bool isNewEntry = true;

            // If we want to allow multiple entries (ie; your own score multiple times), just Add - otherwise
            // attempt to update the existing score value.
            if (!AllowMultipleScoresPerUser)
            {
                foreach (Entry e in _entries)
                {
                    // Matches the exact name and updates only the first match, overwriting both
                    // score and local flag.
                    if (e.PlayerName == pName)
                    {
                        e.Score = pScore;
                        e.IsLocalScore = pIsLocal;
                        isNewEntry = false;
                        break;
                    }
                }
            }

            // Straight add a new one if we haven't found an existing entry for that user
            if (isNewEntry)
            {
                _entries.Add(new Entry{ PlayerName = pName, Score = pScore, IsLocalScore = pIsLocal});
            }

            // Reorder
            SortAndTruncate();
        }
        
        /// <summary>
        /// Gets all score entries in the leaderboard.
        /// </summary>
        /// <value>List of entries sorted in order of sortDirection, truncated at MaximumEntries.</value>
        public IList<Entry> AllEntries
        {
            // Returns the live list, not a copy; entries added through it skip sorting and the
            // cap.
            get { return _entries; }
        }

        /// <summary>
        /// Gets the game-localized name of the leaderboard.
        /// </summary>
        /// <value>The localized name with respect to the LanguageManager.</value>
        public string LocalizedName
        {
            // Resolved on every read, so it follows the current primary language; a key missing
            // from both lists shows the asterisk marker.
            get { return LanguageManager.Instance.GetText(NameStringID); }
        }
    }
}
