// Part of the engine stand-in: the result of AssetBundle.LoadAsync, done as soon as it is made.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		private readonly Object _asset;

		internal AssetBundleRequest(Object pAsset)
		{
			_asset = pAsset;
			isDone = true;
		}

		public Object asset
		{
			get { return _asset; }
		}
	}
}
