/*
 * Finds booster metadata by id in the branding manifest's booster data set. It returns the first
 * match, or null when no booster has that id.
 */
using UnityEngine;
using EVDAFEN;

public class BoosterDataSet : ScriptableObject
{
	public BoosterMetadata[] Boosters;
}

public class BoosterDatabase : ScriptableDatabase<BoosterDatabase>
{
	public BoosterMetadata[] Boosters
	{
		get { return BrandingManifest<IcyTowerBranding>.Instance.BoosterData.Boosters; }
	}
	
	public BoosterMetadata GetBooster(string pId)
	{
		foreach (BoosterMetadata booster in this.Boosters)
		{
			if (booster.Id == pId)
			{
				return booster;
			}
		}
		
		return null;
	}
}
