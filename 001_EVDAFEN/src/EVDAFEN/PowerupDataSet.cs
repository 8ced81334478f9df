using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Asset holding a batch of shop powerups, which PowerupDatabase.PostLoad gathers.
	/// </summary>
	public class PowerupDataSet : ScriptableObject
	{
		public PowerupDatabase.PowerupData[] Powerups;
	}
}
