using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Asset holding a batch of hats, which HatDatabase.PostLoad gathers.
	/// </summary>
	public class HatDataSet : ScriptableObject
	{
		public HatDatabase.HatData[] Hats;
	}
}
