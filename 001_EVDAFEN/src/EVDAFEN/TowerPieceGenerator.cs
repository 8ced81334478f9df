/*
 * Supplies tower background pieces for one skin and hands all floor work to a
 * PoolingFloorGenerator built from that skin's floors. Background entries from the branding base
 * skin and from this skin are picked by weight and instantiated with a BackgroundPiece that
 * remembers its prefab. RecycleBackground parks pieces in pools keyed by that prefab, and
 * GenerateBackgroundFromEntry takes from them before instantiating anything. GenerateBackground
 * switches between full backgrounds and pairs of mirrored half pieces, using a countdown and two
 * half-piece collections that persist between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EVDAFEN {
    public class TowerPieceGenerator : IBackgroundGenerator, IFloorGenerator {
        protected readonly Dictionary<Transform, Pool<BackgroundPiece>> _backgroundPools = new Dictionary<Transform, Pool<BackgroundPiece>>();

        protected TowerSkinManifest _skinManifest;

        /// <summary>
        /// Half pieces that may be picked for the next pair; the pair just used is held back and
        /// returns one call later.
        /// </summary>
        protected readonly Set<TowerSkinManifest.BackgroundEntry> _availableHalfPieces = new Set<TowerSkinManifest.BackgroundEntry>();
        protected readonly List<TowerSkinManifest.BackgroundEntry> _halfPiecesPendingReinsert = new List<TowerSkinManifest.BackgroundEntry>();  // Will be elements of _availableHalfPieces used in current background.
        protected readonly List<TowerSkinManifest.BackgroundEntry> _allBackgrounds = new List<TowerSkinManifest.BackgroundEntry>();

        protected IFloorGenerator _floorGenerator;
        /// <summary>
        /// Starts at 0 and is set to 2 after each full background, so the next call has to build a
        /// pair when half pieces allow.
        /// </summary>
        protected int _timeUntilFullBackgroundAvailable;

        public TowerPieceGenerator(TowerSkinManifest pManifest) {
            if (pManifest == null) {
                throw new ArgumentNullException("pManifest");
            }

            _skinManifest = pManifest;

            _floorGenerator = new PoolingFloorGenerator(pManifest.Floors);

            ResetAvailableHalfPieces();

            foreach (var backgroundEntry in BrandingManifest<IcyTowerBranding>.Instance.BaseTowerSkin.Backgrounds) {
                _allBackgrounds.Add(backgroundEntry);
            }
            foreach (var backgroundEntry in _skinManifest.Backgrounds) {
                _allBackgrounds.Add(backgroundEntry);
            }

            PregenerateBackgrounds();
        }

        /// <summary>
        /// Three hidden copies per entry are pushed through RecycleBackground, so the first
        /// requests for each prefab find a pool.
        /// </summary>
        private void PregenerateBackgrounds() {
            foreach (TowerSkinManifest.BackgroundEntry entry in _allBackgrounds) {
                for (int i = 0; i < 3; i++) {
                    RecycleBackground(CreateBackground(entry));
                }
            }
        }

        public FloorSkin FloorSkin {
            get { return _floorGenerator.FloorSkin; }
        }

        public Floor GenerateFloor(int pSegmentWidth, string pLabel) {
            return _floorGenerator.GenerateFloor(pSegmentWidth, pLabel);
        }

        public void RecycleFloor(Floor pFloor) {
            _floorGenerator.RecycleFloor(pFloor);
        }

        protected void ResetAvailableHalfPieces() {
            _availableHalfPieces.Clear();
            foreach (var backgroundEntry in BrandingManifest<IcyTowerBranding>.Instance.BaseTowerSkin.BackgroundsHalf) {
                _availableHalfPieces.Add(backgroundEntry);
            }
            foreach (var backgroundEntry in _skinManifest.BackgroundsHalf) {
                _availableHalfPieces.Add(backgroundEntry);
            }
        }

        /// <summary>
        /// Trace: after a full background the countdown is 2. The next call drops it to 1 and
        /// always returns a pair; the call after drops it to 0 and returns a pair 80% of the time.
        /// With one or no half pieces available, a full background is always made, and that refills
        /// the half pieces and drops the pending pair.
        /// </summary>
        public BackgroundPiece GenerateBackground() {
            _timeUntilFullBackgroundAvailable--;
            if (_availableHalfPieces.Count > 1) {
                if (_timeUntilFullBackgroundAvailable > 0 || UnityEngine.Random.value <= 0.8f) {
                    return GenerateTwoPieceBackground();
                }
            }

            _timeUntilFullBackgroundAvailable = 2;
            ResetAvailableHalfPieces();
            _halfPiecesPendingReinsert.Clear();
            var backgroundPiece = GenerateBackgroundFromList(_allBackgrounds);
            if (backgroundPiece != null) {
                backgroundPiece.Type = BackgroundPiece.BackgroundType.Normal;
                if (UnityEngine.Random.value < 0.5f) {
                    backgroundPiece.transform.localScale = new Vector3(1, 1, 1);
                } else {
                    backgroundPiece.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            return backgroundPiece;
        }

        /// <summary>
        /// Needs at least two available entries, which GenerateBackground checks. Both picks are
        /// removed before the previous pair is put back, so a pair never reuses an entry from the
        /// pair just before it. The second half is parented to the first at its origin and mirrored
        /// by a negative x scale.
        /// </summary>
        protected BackgroundPiece GenerateTwoPieceBackground() {
            var firstEntry = SelectBackground(_availableHalfPieces);
            _availableHalfPieces.Remove(firstEntry);

            var secondEntry = SelectBackground(_availableHalfPieces);
            _availableHalfPieces.Remove(secondEntry);

            foreach (var entry in _halfPiecesPendingReinsert) {
                _availableHalfPieces.Add(entry);
            }
            _halfPiecesPendingReinsert.Clear();

            _halfPiecesPendingReinsert.Add(firstEntry);
            _halfPiecesPendingReinsert.Add(secondEntry);

            var firstPiece = GenerateBackgroundFromEntry(firstEntry);
            var secondPiece = GenerateBackgroundFromEntry(secondEntry);

            firstPiece.Type = BackgroundPiece.BackgroundType.TwoPiece;
            secondPiece.Type = BackgroundPiece.BackgroundType.TwoPiece;

            firstPiece.transform.localScale = new Vector3(1, 1, 1);
            secondPiece.transform.parent = firstPiece.transform;
            secondPiece.transform.localPosition = Vector3.zero;
            secondPiece.transform.localScale = new Vector3(-1, 1, 1);

            return firstPiece;
        }

        /// <summary>
        /// Transitions come only from this skin's own lists, not the base skin; an empty list gives
        /// null.
        /// </summary>
        public BackgroundPiece GenerateBackgroundTransitionUp() {
            var piece = GenerateBackgroundFromList(_skinManifest.BackgroundsTop);
            if (piece != null) {
                piece.Type = BackgroundPiece.BackgroundType.TransitionUpwards;
            }
            return piece;
        }

        public BackgroundPiece GenerateBackgroundTransitionDown() {
            var piece = GenerateBackgroundFromList(_skinManifest.BackgroundsBottom);
            if (piece != null) {
                piece.Type = BackgroundPiece.BackgroundType.TransitionDownwards;
            }
            return piece;
        }

        /// <summary>
        /// Weighted pick: a roll within the summed weights is reduced by each weight until it
        /// reaches zero. With weights 1 and 3 and a roll of 0.5, the selection goes 2, 1, -2 and
        /// picks the second entry. An empty sequence returns null, and pEntries is enumerated
        /// twice, so both passes must yield the same order.
        /// </summary>
        protected TowerSkinManifest.BackgroundEntry SelectBackground(IEnumerable<TowerSkinManifest.BackgroundEntry> pEntries) {
            float totalWeight = 0;
            foreach (var entry in pEntries) {
                totalWeight += entry.Weight;
            }

            float selection = UnityEngine.Random.value * totalWeight;
            foreach (var entry in pEntries) {
                selection -= entry.Weight;
                if (selection <= 0) {
                    return entry;
                }
            }
            return null;
        }

        protected BackgroundPiece GenerateBackgroundFromList(IEnumerable<TowerSkinManifest.BackgroundEntry> pEntries) {
            return GenerateBackgroundFromEntry(SelectBackground(pEntries));
        }

        /// <summary>
        /// Pools are keyed by prefab. A pooled piece had its renderer disabled when recycled, so it
        /// is enabled again; with no pool, or nothing to take, a fresh instance is made.
        /// </summary>
        public BackgroundPiece GenerateBackgroundFromEntry(TowerSkinManifest.BackgroundEntry pEntry) {
            if (pEntry == null) {
                return null;
            }

            BackgroundPiece backgroundPiece = null;
            Pool<BackgroundPiece> pool;
            if (_backgroundPools.TryGetValue(pEntry.Prefab, out pool) && pool.CanTake) {
                backgroundPiece = pool.Take();
                backgroundPiece.renderer.enabled = true;
            } else {
                backgroundPiece = CreateBackground(pEntry);
            }

            return backgroundPiece;
        }

        /// <summary>
        /// OriginalPrefab is the key RecycleBackground uses to choose the pool.
        /// </summary>
        protected BackgroundPiece CreateBackground(TowerSkinManifest.BackgroundEntry pEntry) {
            var newBackground = (Transform)Object.Instantiate(pEntry.Prefab);
            var bpm = newBackground.gameObject.AddComponent<BackgroundPiece>();
            bpm.OriginalPrefab = pEntry.Prefab;
            return bpm;
        }

        /// <summary>
        /// GetComponentsInChildren includes the root, so a two-piece background is split: each half
        /// is unparented, moved to x = 100, hidden and pooled under its own prefab. A prefab's pool
        /// is created the first time one of its pieces is recycled.
        /// </summary>
        public void RecycleBackground(BackgroundPiece pBackgroundObject) {
            if (pBackgroundObject == null) {
                throw new ArgumentNullException("pBackgroundObject");
            }

            foreach (BackgroundPiece metadata in pBackgroundObject.GetComponentsInChildren<BackgroundPiece>()) {
                metadata.transform.parent = null;
                metadata.transform.localPosition = new Vector3(100, 0, 0);
                metadata.renderer.enabled = false;

                Pool<BackgroundPiece> pool;
                if (!_backgroundPools.TryGetValue(metadata.OriginalPrefab, out pool)) {
                    pool = new Pool<BackgroundPiece>(() => null, 0, false);
                    _backgroundPools.Add(metadata.OriginalPrefab, pool);
                }

                pool.Recycle(metadata);
            }
        }

        public void ClearFloors() {
            _floorGenerator.ClearFloors();
        }

        /// <summary>
        /// Once the dictionary is empty, requests instantiate fresh pieces until new ones are
        /// recycled.
        /// </summary>
        public void ClearBackgrounds() {
            Debug.LogWarning("BACKGROUNDS WERE CLEARED.");
            
            foreach (KeyValuePair<Transform, Pool<BackgroundPiece>> pair in _backgroundPools) {
                while (!pair.Value.IsEmpty) {
                    Object.Destroy(pair.Value.Take().gameObject);
                }
            }
            _backgroundPools.Clear();
        }

        public TowerSkinManifest Skin {
            get { return _skinManifest; }
        }
    }
}
