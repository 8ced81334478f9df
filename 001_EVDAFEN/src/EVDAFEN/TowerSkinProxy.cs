/*
 * Wraps one TowerSkinBundleLoader and turns its coroutine wait into a callback. WaitForReady calls
 * back at once when the skin is already loaded; otherwise it runs a coroutine on uFuga.Instance
 * that waits on the loader and then either logs the error or invokes the callback. On failure the
 * callback is never called, so callers must not depend on it firing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace EVDAFEN
{
    public class TowerSkinProxy
    {
        private TowerSkinBundleLoader _loader;

        public TowerSkinProxy(string pSkinId)
        {
            this._loader = new TowerSkinBundleLoader(pSkinId);
        }

        public void WaitForReady(Action<TowerSkinProxy> pOnReady)
        {
            if (pOnReady == null)
            {
                throw new ArgumentNullException("pOnReady");
            }
            if (this.IsReady)
            {
                pOnReady(this);
            }
            else
            {
                uFuga.Instance.StartCoroutine(this.WaitForReady_Coroutine(pOnReady));

            }
        }

        private IEnumerator WaitForReady_Coroutine(Action<TowerSkinProxy> pOnReady)
        {
            // Nesting the loader's coroutine makes this one resume only after both the download
            // and the manifest load have finished or failed.
            yield return uFuga.Instance.StartCoroutine(this._loader.WaitForReady());

            if (this._loader.HasError)
            {
                Debug.LogError("Could not load tower skin: " + this._loader.ErrorMessage);
            }
            else
            {
                pOnReady(this);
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
                return this._loader.Manifest;
            }
        }

        public bool IsReady
        {
            get
            {
                return this._loader.IsReady;
            }
        }

        public bool HasError
        {
            get
            {
                // Also reports an error when the load finished but the asset could not be cast to
                // TowerSkinManifest.
                return this._loader.HasError || (this.IsReady && this._loader.Manifest == null);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this._loader.ErrorMessage;
            }
        }
    }
}
