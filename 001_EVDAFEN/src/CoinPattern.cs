/*
 * Stores a coin layout as levelled 2D offsets. SortCoins reorders them bottom-to-top, and coins at
 * the same height are ordered from the centre outward.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

[System.Serializable]
public class CoinPattern : ScriptableObject
{
	[System.Serializable]
	public class Entry
	{
		public int Level;
		public Vector2 Position;
	}
	public Entry[] Entries;
	
	public void SortCoins()
	{
		List<Entry> coins = new List<Entry>(Entries);
		coins.Sort(Comparator);
		Entries = coins.ToArray();
	}
	
	static int Comparator(Entry pLHS, Entry pRHS)
	{
		// Entries at equal y compare by |x|, so (-1,2) precedes (3,2).
		int result = pLHS.Position.y.CompareTo(pRHS.Position.y);
		if(result == 0) result = Mathf.Abs(pLHS.Position.x).CompareTo(Mathf.Abs(pRHS.Position.x));
		return result;
	}
}
