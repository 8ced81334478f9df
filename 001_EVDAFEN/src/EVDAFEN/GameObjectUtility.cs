using UnityEngine;

namespace EVDAFEN
{
	public static class GameObjectUtility
	{
		/// <summary>
		/// Enables or disables every renderer of pRoot and of all its descendants, active or not.
		/// </summary>
		public static void SetVisibleRecursively(Transform pRoot, bool pVisible)
		{
			foreach (Renderer renderer in pRoot.GetComponents<Renderer>())
			{
				renderer.enabled = pVisible;
			}
			foreach (Transform child in pRoot)
			{
				SetVisibleRecursively(child, pVisible);
			}
		}

		public static void SetVisibleRecursively(this GameObject pRoot, bool pVisible)
		{
			SetVisibleRecursively(pRoot.transform, pVisible);
		}
	}
}
