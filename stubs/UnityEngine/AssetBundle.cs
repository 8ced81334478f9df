// Part of the engine stand-in: asset bundles are not rebuilt, so a bundle never finds an asset.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest(null);
		}
	}
}
