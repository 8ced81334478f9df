/*
 * Keeps four records keyed by stunt id, plus a running total of completions, and turns them to and
 * from one JSON object. BeginStunt adds an id to the active list if it is not there yet, stamps
 * its start time and clears its progress. AbandonStunt drops the id from the active list, the
 * start times and the progress. CompleteStunt does the same, then raises that stunt's count and
 * the total. Serialize writes the keys active, started, progress, completeCounts and completed.
 * Deserialize reads the same keys after clearing everything with Reset.
 */
using System;
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// The player's stunt bookkeeping: which stunts are active (in the order they began), when each began,
	/// the progress made in each, and how often each has been completed.
	/// </summary>
	public class StuntsProgress
	{
		/// <summary>
		/// Kept in the order the stunts began; BeginStunt checks for the id before adding it.
		/// </summary>
		private List<string> _activeStuntIds = new List<string>();
		private Dictionary<string, DateTime> _started = new Dictionary<string, DateTime>();
		private Dictionary<string, int> _progress = new Dictionary<string, int>();
		private Dictionary<string, int> _completeCounts = new Dictionary<string, int>();
		private int _completedStuntsCount;

		/// <summary>
		/// Every completion, skipped ones included.
		/// </summary>
		public int CompletedStuntsCount
		{
			get { return _completedStuntsCount; }
		}

		public IEnumerable<string> ActiveStuntIds
		{
			get { return _activeStuntIds; }
		}

		public void BeginStunt(string pStuntId)
		{
			if (!_activeStuntIds.Contains(pStuntId))
			{
				_activeStuntIds.Add(pStuntId);
			}
			// Beginning a stunt that is already active restarts it: its start time moves to now
			// and its progress reads 0 again.
			_started[pStuntId] = DateTime.Now;
			_progress.Remove(pStuntId);
		}

		public void AbandonStunt(string pStuntId)
		{
			_activeStuntIds.Remove(pStuntId);
			_started.Remove(pStuntId);
			_progress.Remove(pStuntId);
		}

		/// <summary>
		/// A skipped stunt counts as completed too.
		/// </summary>
		public void CompleteStunt(string pStuntId, bool pWasSkipped)
		{
			AbandonStunt(pStuntId);
			// Counts read as 0 for an id not seen yet, so a stunt's first completion stores 1.
			SetCompleteCount(pStuntId, GetCompleteCount(pStuntId) + 1);
			_completedStuntsCount++;
		}

		public bool HasActiveStunt(string pStuntId)
		{
			return _activeStuntIds.Contains(pStuntId);
		}

		public int GetCompleteCount(string pStuntId)
		{
			int count;
			// TryGetValue leaves count at 0 for an unknown id, which is the result then.
			_completeCounts.TryGetValue(pStuntId, out count);
			return count;
		}

		public void SetCompleteCount(string pStuntId, int pCount)
		{
			_completeCounts[pStuntId] = pCount;
		}

		/// <summary>
		/// When the stunt began; null when it is not active.
		/// </summary>
		public DateTime? GetStarted(string pStuntId)
		{
			DateTime started;
			if (_started.TryGetValue(pStuntId, out started))
			{
				return started;
			}
			return null;
		}

		public int GetStuntProgress(string pStuntId)
		{
			int progress;
			// A stunt with no stored progress, such as one just begun, reads as 0.
			_progress.TryGetValue(pStuntId, out progress);
			return progress;
		}

		public void SetStuntProgress(string pStuntId, int pProgress)
		{
			_progress[pStuntId] = pProgress;
		}

		public void Reset()
		{
			_activeStuntIds.Clear();
			_started.Clear();
			_progress.Clear();
			_completeCounts.Clear();
			_completedStuntsCount = 0;
		}

		public JValue Serialize()
		{
			JValue started = JValue.EmptyObject;
			foreach (var item in _started)
			{
				// Start times are written as Unix time and turned back into DateTime values by
				// FromJsonUnixTime in Deserialize.
				started[item.Key] = item.Value.ToUnixTime();
			}

			JValue progress = JValue.EmptyObject;
			foreach (var item in _progress)
			{
				progress[item.Key] = item.Value;
			}

			JValue completeCounts = JValue.EmptyObject;
			foreach (var item in _completeCounts)
			{
				completeCounts[item.Key] = item.Value;
			}

			JValue data = JValue.EmptyObject;
			data["active"] = JValue.FromEnumerable(_activeStuntIds);
			data["started"] = started;
			data["progress"] = progress;
			data["completeCounts"] = completeCounts;
			data["completed"] = _completedStuntsCount;
			return data;
		}

		public void Deserialize(JValue pJson)
		{
			// Clearing first means nothing from earlier data survives beside what the JSON holds.
			Reset();

			foreach (JValue id in pJson["active"])
			{
				_activeStuntIds.Add((string)id);
			}
			foreach (var item in pJson["started"].KeyValuePairs)
			{
				_started[item.Key] = DateTimeExtensions.FromJsonUnixTime(item.Value);
			}
			foreach (var item in pJson["progress"].KeyValuePairs)
			{
				_progress[item.Key] = (int)item.Value;
			}
			foreach (var item in pJson["completeCounts"].KeyValuePairs)
			{
				_completeCounts[item.Key] = (int)item.Value;
			}
			// The total is read from its own key rather than summed from completeCounts, since
			// SetCompleteCount can change a count without touching it.
			_completedStuntsCount = (int)pJson["completed"];
		}
	}
}
