using UnityEngine;

namespace EVDAFEN
{
	public static class CameraUtility
	{
		/// <summary>
		/// The first enabled camera in pObject's hierarchy (from its root down) whose culling mask
		/// includes pObject's layer; null if there is none.
		/// </summary>
		public static Camera GetFirstCameraFor(GameObject pObject)
		{
			Transform root = pObject.transform;
			while (root.parent != null)
			{
				root = root.parent;
			}
			foreach (Camera camera in root.GetComponentsInChildren<Camera>())
			{
				if (camera.enabled && (camera.cullingMask & (1 << pObject.layer)) != 0)
				{
					return camera;
				}
			}
			return null;
		}
	}
}
