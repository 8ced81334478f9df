/*
 * Resolves a tower skin by id, preferring the branding's built-in skins and otherwise using a
 * proxy created once per id and cached.
 */
using System.Collections.Generic;

namespace EVDAFEN {
    public class TowerSkinLoader {
        protected readonly Dictionary<string, TowerSkinProxy> _cachedProxies = new Dictionary<string, TowerSkinProxy>();

        public TowerSkinLoader() {}

        public TowerSkinManifest GetSkin(string pId) {
            if (BrandingManifest<IcyTowerBranding>.Instance.TowerSkins != null) {
                var baseSkin = BrandingManifest<IcyTowerBranding>.Instance.TowerSkins.GetSkin(pId);
                if (baseSkin != null) {
                    return baseSkin;
                }
            }

            TowerSkinProxy proxy;
            if (!_cachedProxies.TryGetValue(pId, out proxy)) {
                proxy = new TowerSkinProxy(pId);
                _cachedProxies.Add(pId, proxy);
            }
            // Returns null until the proxy reports ready, so callers can ask for the same id again
            // later.
            return proxy.IsReady ? proxy.Manifest : null;
        }
    }
}
