/*
 * Downloads a tower skin asset bundle through WWW and then loads its TowerSkinManifest asset
 * asynchronously. A static dictionary keyed by skin id shares one download among every loader made
 * for the same id. Each loader starts its own manifest load lazily, the first time IsReady is read
 * after the download finishes without error. WaitForReady yields on the download and then on that
 * manifest request. HasError and ErrorMessage report either a download error or a bundle without
 * the manifest asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    public class TowerSkinBundleLoader
    {
        /// <summary>
        /// Entries are only ever added, so a request that failed stays cached and later loaders for
        /// that id see the same error.
        /// </summary>
        private static Dictionary<string, WWW> _requestCache = new Dictionary<string, WWW>();

        private WWW _request;
        private AssetBundleRequest _manifestRequest;

        public TowerSkinBundleLoader(string pSkinId)
        {
            // TryGetValue writes straight into _request: on a hit the shared WWW is reused, on a
            // miss the field is null until the new request is assigned below.
            if (!_requestCache.TryGetValue(pSkinId, out _request))
            {
                var file = TowerSkinBundleLoader.AssetBundleBaseURL + pSkinId + ".assetbundle";
                this._request = new WWW(file);
                _requestCache.Add(pSkinId, _request);
            }
        }

        /// <summary>
        /// Each check reads IsReady first, and that read is what creates _manifestRequest once the
        /// download is done, so the second yield waits on the manifest rather than on null.
        /// </summary>
        public IEnumerator WaitForReady()
        {
            if (!this.IsReady && !this.HasError)
            {
                yield return this._request;
            }

            if (!this.IsReady && !this.HasError)
            {
                yield return this._manifestRequest;
            }
        }

        /// <summary>
        /// Reading this has a side effect: after a successful download it starts the manifest load,
        /// so ready means download done, no error and manifest loaded.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (this._request == null || !this._request.isDone)
                {
                    return false;
                }
                if (this.HasError)
                {
                    return false;
                }

                if (this._manifestRequest == null)
                {
                    this._manifestRequest = this._request.assetBundle.LoadAsync("TowerSkinManifest", typeof(TowerSkinManifest));
                }
                return this._manifestRequest.isDone;
            }
        }

        public bool HasError
        {
            get
            {
                if (this._request == null)
                {
                    return false;
                }

                if (this._request.isDone && !string.IsNullOrEmpty(this._request.error))
                {
                    return true;
                }

                // A finished bundle whose manifest request holds no asset of the requested type is
                // treated as a failure.
                if (this._manifestRequest != null &&
                    this._manifestRequest.asset == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The missing-asset message takes priority; while the download is still running this
        /// returns null.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (this._manifestRequest != null && this._manifestRequest.asset == null)
                {
                    return "Couldn't locate asset in asset bundle";
                }
                if (this._request.isDone)
                {
                    return this._request.error;
                }
                else
                {
                    return null;
                }
            }
        }

        public TowerSkinManifest Manifest
        {
            get
            {
                if (!this.IsReady)
                {
                    throw new InvalidOperationException("Not ready");
                }
                // The 'as' cast yields null when the loaded asset is not a TowerSkinManifest.
                return this._manifestRequest.asset as TowerSkinManifest;
            }
        }

        /// <summary>
        /// Editor builds read the generic folder beside the project's data folder, iOS goes one
        /// level up from dataPath, desktop players look inside it; any other platform throws, which
        /// makes the constructor throw on a cache miss.
        /// </summary>
        public static string AssetBundleBaseURL
        {
            get 
            {
                if (Application.isEditor)
                {
                    return "file://" + Application.dataPath + "/../AssetBundles-Generic/";
                }
                else
                {
                    switch (Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                            return "file://" + Application.dataPath + "/../AssetBundles-iOS/";
                        case RuntimePlatform.OSXPlayer:
                            return "file://" + Application.dataPath + "/AssetBundles-Generic/";
                        case RuntimePlatform.WindowsPlayer:
                            return "file://" + Application.dataPath + "/AssetBundles-Generic/";
                        default:
                            throw new NotImplementedException("Can't locate asset bundle path on platform " + Application.platform);
                    }
                }
            }
        }
    }
}
