/*
 * Keeps per-booster counts in two maps, owned and forced-use, and GetCount adds them together.
 * Removal spends forced-use boosters before owned ones. Both maps round-trip through JSON, with
 * owned ids at top level and forced-use ids under a "_force_use" object.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class BoosterInventory
	{
		protected Dictionary<string, int> _ownedBoosters = new Dictionary<string, int>();
		protected Dictionary<string, int> _forceUseBoosters = new Dictionary<string, int>();
		
		public void Reset()
		{
			this._ownedBoosters.Clear();
			this._forceUseBoosters.Clear();
		}
		
		/// <summary>
		/// True if any booster listed in the database has a combined count above zero; ids not in
		/// the database are ignored.
		/// </summary>
		public bool HasAnyBoosters
		{
			get {
				foreach (BoosterMetadata booster in BoosterDatabase.Instance.Boosters)
				{
					if (this.GetCount(booster.Id) > 0)
					{
						return true;
					}
				}
				
				return false;
			}
		}
		
		public int GetCount(string pBoosterId)
		{
			int amount;
			// A missing id leaves amount at 0.
			this._ownedBoosters.TryGetValue(pBoosterId, out amount);
				
			return amount + this.GetForcedUseCount(pBoosterId);
		}
		
		public int GetForcedUseCount(string pBoosterId)
		{
			int amount;
			this._forceUseBoosters.TryGetValue(pBoosterId, out amount);
			
			return amount;
		}
		
		public void GiveBoosters(string pBoosterId, int pCount)
		{
			// Counts must be positive; zero or negative throws.
			if (pCount <= 0)
			{
				throw new System.ArgumentOutOfRangeException("pCount");
			}
			
			if (!this._ownedBoosters.ContainsKey(pBoosterId))
			{
				this._ownedBoosters.Add(pBoosterId, pCount);
			}
			else
			{
				this._ownedBoosters[pBoosterId] += pCount;
			}
		}
		
		public void GiveForcedUseBoosters(string pBoosterId, int pCount)
		{
			if (pCount <= 0)
			{
				throw new System.ArgumentOutOfRangeException("pCount");
			}
			
			if (!this._forceUseBoosters.ContainsKey(pBoosterId))
			{
				this._forceUseBoosters.Add(pBoosterId, pCount);
			}
			else
			{
				this._forceUseBoosters[pBoosterId] += pCount;
			}
		}
		
		public void RemoveBoosters(string pBoosterId, int pCount)
		{
			if (pCount <= 0)
			{
				throw new System.ArgumentOutOfRangeException("pCount");
			}
			
			int amount;
			// Forced-use boosters are spent first. For example, with forced 2, owned 5 and remove
			// 3, the forced entry is removed, 1 is left to take, and owned drops to 4.
			if (this._forceUseBoosters.TryGetValue(pBoosterId, out amount))
			{
				if (amount > pCount)
				{
					this._forceUseBoosters[pBoosterId] -= pCount;
					pCount = 0;
				}
				else
				{
					this._forceUseBoosters.Remove(pBoosterId);
					pCount -= amount;
				}
			}
			
			if (this._ownedBoosters.TryGetValue(pBoosterId, out amount))
			{
				// An entry that would reach zero or below is removed instead of being kept.
				if (amount > pCount)
				{
					this._ownedBoosters[pBoosterId] -= pCount;
				}
				else
				{
					this._ownedBoosters.Remove(pBoosterId);
				}
			}
		}
		
		public JValue Serialize()
		{
			JValue json = JValue.EmptyObject;
			foreach (var item in this._ownedBoosters) {
				json[item.Key] = (JValue) item.Value;
			}
			
			JValue force = JValue.EmptyObject;
			foreach (var item in this._forceUseBoosters) {
				force[item.Key] = (JValue) item.Value;
			}
			
			json["_force_use"] = force;
			
			return json;
		}
		
		public void Deserialize(JValue pJson)
		{
			// Existing counts are cleared first, so a null value leaves the inventory empty.
			this._ownedBoosters.Clear();
			this._forceUseBoosters.Clear();
			
			if (!pJson.IsNull)
			{
				foreach (var item in pJson.KeyValuePairs) {
					if (item.Key == "_force_use")
					{
						foreach (var force in item.Value.KeyValuePairs)
						{
							this._forceUseBoosters[force.Key] = (int) force.Value;
						}
					}
					else
					{
						this._ownedBoosters[item.Key] = (int) item.Value;
					}
				}
			}
		}
	}
}
