using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Base of the branding manifest: the one asset of type T, loaded from "Branding/Manifest" on first use.
	/// </summary>
	public class BrandingManifest<T> : ScriptableObject where T : BrandingManifest<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					string assetPath = "Branding/Manifest";
					_instance = (T)Resources.Load(assetPath, typeof(T));
					if (_instance == null)
					{
						Debug.LogError("Can't load " + assetPath);
					}
				}
				return _instance;
			}
		}
	}
}
