/*
 * Keeps the set of collectible ids a player owns, with add, query, count, remove and clear
 * operations. It is saved as a flat JSON array of id strings, which Deserialize reads back after
 * clearing the set.
 */
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class CollectibleInventory
	{
		private Set<string> _ownedCollectibles = new Set<string>();

		public CollectibleInventory ()
		{

		}
		
		/// <summary>
		/// Checks ownership first, so a repeat grant adds nothing.
		/// </summary>
		public void GiveCollectible(string pId)
		{
			if(!HasCollectible(pId)) {
				_ownedCollectibles.Add (pId);
			}
		}
		
		public bool HasCollectible(string pId)
		{
			return _ownedCollectibles.Contains (pId);
		}

		public List<string> GetList()
		{
			return _ownedCollectibles.ToList ();
		}
		
		public int GetCollectibleCount()
		{
			return _ownedCollectibles.Count;
		}
		
		public void RemoveAllCollectibles()
		{
			_ownedCollectibles.Clear ();
		}
		
		public void Remove(string pId)
		{
			_ownedCollectibles.Remove (pId);
		}
		
		public JValue Serialize ()
		{
			return JValue.FromEnumerable (_ownedCollectibles);
		}

		public void Deserialize (JValue pJson)
		{
			_ownedCollectibles.Clear ();
			foreach (JValue id in pJson)
				_ownedCollectibles.Add ((string)id);
		}
	}
}
