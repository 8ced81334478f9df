/*
 * At Start, clones the branding's TowerBottom prefab and makes it a child placed at this object's
 * local origin; if the cast to Transform gives null, it is skipped.
 */
using UnityEngine;

public class TowerBottomLoader : MonoBehaviour 
{
	void Start()
	{		
		Transform bottom = Instantiate(EVDAFEN.BrandingManifest<IcyTowerBranding>.Instance.TowerBottom) as Transform;

		if(bottom != null)
		{
		    bottom.parent = transform;
		    bottom.localPosition = Vector3.zero;
		}
	}
}
