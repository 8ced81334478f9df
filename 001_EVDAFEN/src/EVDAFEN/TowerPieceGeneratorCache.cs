/*
 * Keeps one TowerPieceGenerator per skin manifest and builds it on first request, so its pooled
 * floors and backgrounds are reused by later requests.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN {
    public class TowerPieceGeneratorCache {
        protected readonly Dictionary<TowerSkinManifest, TowerPieceGenerator> _cache = new Dictionary<TowerSkinManifest, TowerPieceGenerator>();

        public TowerPieceGeneratorCache() {}

        public TowerPieceGenerator Get(TowerSkinManifest pSkin) {
            // A null manifest logs an error and returns null without caching anything.
            if (pSkin == null) {
                Debug.LogError("Requested generator for null skin manifest");
                return null;
            }

            TowerPieceGenerator generator;
            if (!_cache.TryGetValue(pSkin, out generator)) {
                generator = new TowerPieceGenerator(pSkin);
                _cache.Add(pSkin, generator);
            }
            return generator;
        }

        public TowerPieceGenerator Get(TowerSkinProxy pSkin) {
            return Get(pSkin.Manifest);
        }

        public void Purge() {
            // Drops the references only; it does not call ClearFloors or ClearBackgrounds on the
            // generators.
            _cache.Clear();
        }

        public IEnumerable<TowerPieceGenerator> CachedGenerators {
            get { return _cache.Values; }
        }
    }
}
