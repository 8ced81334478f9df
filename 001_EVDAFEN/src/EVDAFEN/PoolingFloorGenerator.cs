/*
 * Builds platform floors from a skin's segment prefabs and takes them apart again for reuse. The
 * constructor pre-instantiates hidden copies of every segment prefab and sign into pools, one per
 * kind of piece. GenerateFloor lays a left end, a random run of one-, two- and three-wide middles
 * and a right end through a FloorObjectBuilder between Begin and End. RecycleFloor reverses this,
 * sending each segment back to a pool chosen by its position and width in the floor's metadata.
 * The Floor objects come from one static pool shared by all instances of this class.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EVDAFEN {
    public class PoolingFloorGenerator : IFloorGenerator {
        protected readonly FloorObjectBuilder _builder = new FloorObjectBuilder();
        /// <summary>
        /// Middle-segment pools indexed by width minus one: 0 holds one-wide, 1 two-wide and 2
        /// three-wide pieces.
        /// </summary>
        protected readonly DefaultConstructedArray<RandomizedPool<GameObject>> _recycledSegments = new DefaultConstructedArray<RandomizedPool<GameObject>>(3);
        protected readonly RandomizedPool<GameObject> _recycledLeftSegments = new RandomizedPool<GameObject>();
        protected readonly RandomizedPool<GameObject> _recycledRightSegments = new RandomizedPool<GameObject>();
        protected readonly RandomizedPool<Transform> _recycledSigns = new RandomizedPool<Transform>();
        protected readonly CompletedFloorPool _completedFloors = new CompletedFloorPool();

        protected const float ProbabilityOfThreeWideSegment = 0.2f;
        protected const float ProbabilityOfTwoWideSegment = 0.5f;
        /// <summary>
        /// A pool is drawn from only while it holds at least this many pieces. With 4 pooled, one
        /// is taken; at 3, the builder works from prefabs instead, so these paths never take a pool
        /// below three.
        /// </summary>
        protected const float MinimumPiecesToRecycle = 4;

        protected FloorSkin _floorSkin;
        /// <summary>
        /// Static: the first constructed instance creates it, and every instance takes from,
        /// recycles into and clears this same pool.
        /// </summary>
        protected static IPool<Floor> _floorPool;

        public PoolingFloorGenerator(FloorSkin pSkinManifest) {
            if (pSkinManifest == null) {
                throw new ArgumentNullException("pSkinManifest");
            }

            _floorSkin = pSkinManifest;

            if (_floorPool == null) {
                _floorPool = new Pool<Floor>(() => new GameObject("Floor").AddComponent<Floor>(), 50, true);
            }

            PregenerateFloors();
        }

        public FloorSkin FloorSkin {
            get { return _floorSkin; }
        }

        /// <summary>
        /// Counts are per prefab: 16 signs in total, each a random choice, then 60 copies of each
        /// one-wide, 40 of each two-wide, 30 of each three-wide and 50 of each left and right end
        /// prefab. A skin with two one-wide prefabs gets 120 one-wide pieces.
        /// </summary>
        private void PregenerateFloors() {
            if (_floorSkin.Signs.Length > 0) {
                for (int i = 0; i < 16; i++) {
                    var sign = Object.Instantiate(_floorSkin.Signs.Choose()) as Transform;
                    GameObjectUtility.SetVisibleRecursively(sign, false);
                    _recycledSigns.Recycle(sign);
                }
            }

            for (int i = 0; i < 60; i++) {
                foreach (var oneWide in _floorSkin.OneWidthSegments) {
                    _recycledSegments[0].Recycle(InstantiatePregeneratedSegment(oneWide));
                }
            }

            for (int i = 0; i < 40; i++) {
                foreach (var twoWide in _floorSkin.TwoWidthSegments) {
                    _recycledSegments[1].Recycle(InstantiatePregeneratedSegment(twoWide));
                }
            }

            for (int i = 0; i < 30; i++) {
                foreach (var threeWide in _floorSkin.ThreeWidthSegments) {
                    _recycledSegments[2].Recycle(InstantiatePregeneratedSegment(threeWide));
                }
            }

            for (int i = 0; i < 50; i++) {
                foreach (var leftEnd in _floorSkin.LeftEndSegments) {
                    _recycledLeftSegments.Recycle(InstantiatePregeneratedSegment(leftEnd));
                }

                foreach (var rightEnd in _floorSkin.RightEndSegments) {
                    _recycledRightSegments.Recycle(InstantiatePregeneratedSegment(rightEnd));
                }
            }
        }

        /// <summary>
        /// A null prefab logs the skin id before throwing, so a skin with an empty slot fails in
        /// the constructor. Copies are parked at x = 350 and deactivated until a floor claims them.
        /// </summary>
        private GameObject InstantiatePregeneratedSegment(Transform pPrefab) {
            if (pPrefab == null) {
                Debug.LogError("Broken skin: " + _floorSkin.Id);
                throw new ArgumentNullException("pPrefab");
            }
            
            Transform segment = (Transform)Object.Instantiate(pPrefab);
            segment.transform.localPosition = new Vector3(350, 0, 0);
            segment.gameObject.SetActive(false);
            
            return segment.gameObject;
        }

        /// <summary>
        /// pSegmentWidth counts both end pieces, so it is raised to at least 2; a width of 2 gives
        /// only the two ends and no middles.
        /// </summary>
        public Floor GenerateFloor(int pSegmentWidth, string pLabel) {
            if (pSegmentWidth < 2) {
                pSegmentWidth = 2;
            }
            int remainingWidth = pSegmentWidth - 2;

            _builder.Begin(_floorPool.Take());
            AddLeftEndSegment();
            // One random value drives each choice. With at least 3 width left the odds are 20%
            // three-wide, 30% two-wide and 50% one-wide; without three-wide prefabs, values below
            // 0.5 pick two-wide. Example: width 6 leaves 4, a roll of 0.1 adds a three-wide piece,
            // and the remaining 1 can only take a one-wide piece.
            while (remainingWidth > 0) {
                float random = UnityEngine.Random.value;
                if (_floorSkin.ThreeWidthSegments.Length > 0 && remainingWidth >= 3 && random < ProbabilityOfThreeWideSegment) {
                    AddMiddleSegment(_floorSkin.ThreeWidthSegments, 3);
                    remainingWidth -= 3;

                } else if (_floorSkin.TwoWidthSegments.Length > 0 && remainingWidth >= 2 && random < ProbabilityOfTwoWideSegment) {
                    AddMiddleSegment(_floorSkin.TwoWidthSegments, 2);
                    remainingWidth -= 2;

                } else {
                    AddMiddleSegment(_floorSkin.OneWidthSegments, 1);
                    remainingWidth -= 1;
                }
            }
            AddRightEndSegment();

            Floor floor = _builder.End();
            floor.gameObject.SetActive(true);

            // A null or empty label gets no sign. Otherwise a pooled sign is reused, or a new one
            // is instantiated from the skin; with neither, SetupFloorLabel still runs with a null
            // sign.
            if (!string.IsNullOrEmpty(pLabel)) {
                Transform sign = null;
                if (_recycledSigns.Count > 0) {
                    sign = _recycledSigns.Take();
                    sign.gameObject.SetActive(true);
                } else if (_floorSkin.Signs.Length > 0) {
                    sign = Object.Instantiate(_floorSkin.Signs.Choose()) as Transform;
                }

                if (sign != null) {
                    GameObjectUtility.SetVisibleRecursively(sign, true);
                }

                floor.SetupFloorLabel(sign, BrandingManifest<IcyTowerBranding>.Instance.GenericFloors.FloorNumberFont.data);
                floor.LabelText = pLabel;
            }

            floor.Generator = this;
            floor.JumpSounds = _floorSkin.JumpSounds;
            floor.SkinId = _floorSkin.Id;

            // Each segment the builder recorded is made visible recursively; entries with no
            // Segment are skipped.
            foreach (Floor.SegmentMetadatum meta in floor.SegmentMetadata) {
                if (meta.Segment != null) {
                    GameObjectUtility.SetVisibleRecursively(meta.Segment, true);
                }
            }

            return floor;
        }

        /// <summary>
        /// pWidth must be 1 to 3 to index _recycledSegments. A pooled piece is reused only above
        /// the minimum; otherwise the prefab list goes to the builder's AddRandom.
        /// </summary>
        private void AddMiddleSegment(Transform[] pNewFromList, int pWidth) {
            RandomizedPool<GameObject> recyclePool = _recycledSegments[pWidth - 1];
            if (recyclePool.Count >= MinimumPiecesToRecycle) {
                GameObject segment = _recycledSegments[pWidth - 1].Take();
                _builder.Add(segment.transform, pWidth);
            } else {
                _builder.AddRandom(pNewFromList, pWidth);
            }
        }

        /// <summary>
        /// Falls back from the pool, to the skin's prefabs, to one unit of spacing, so a skin
        /// without left ends still adds 1 to the floor's width.
        /// </summary>
        private void AddLeftEndSegment() {
            if (_recycledLeftSegments.Count >= MinimumPiecesToRecycle) {
                GameObject leftSegment = _recycledLeftSegments.Take();
                _builder.Add(leftSegment.transform, 1);
            } else if (_floorSkin.LeftEndSegments.Length > 0) {
                _builder.AddRandom(_floorSkin.LeftEndSegments, 1);
            } else {
                _builder.AddSpacing(1);
            }
        }

        /// <summary>
        /// Must run last, because RecycleFloor treats the final metadata entry as a right end.
        /// </summary>
        private void AddRightEndSegment() {
            if (_recycledRightSegments.Count >= MinimumPiecesToRecycle) {
                GameObject rightSegment = _recycledRightSegments.Take();
                _builder.Add(rightSegment.transform, 1);
            } else if (_floorSkin.RightEndSegments.Length > 0) {
                _builder.AddRandom(_floorSkin.RightEndSegments, 1);
            } else {
                _builder.AddSpacing(1);
            }
        }

        /// <summary>
        /// Routing depends on GenerateFloor's order: index 0 goes to the left-end pool, the last
        /// index to the right-end pool and the rest to the middle pool for their width. Metadata is
        /// cleared so a floor taken again holds no stale segments.
        /// </summary>
        public void RecycleFloor(Floor pFloor) {
            if (pFloor == null) {
                throw new ArgumentNullException("pFloor");
            }

            for (int i = 0; i < pFloor.SegmentMetadata.Count; i++) {
                Floor.SegmentMetadatum piece = pFloor.SegmentMetadata[i];
                if (piece.Segment == null) continue;

                if (i == 0) {
                    _recycledLeftSegments.Recycle(piece.Segment);
                } else if (i == pFloor.SegmentMetadata.Count - 1) {
                    _recycledRightSegments.Recycle(piece.Segment);
                } else {
                    _recycledSegments[piece.Width - 1].Recycle(piece.Segment);
                }
                piece.Segment.SetActive(false);
            }
            pFloor.ClearSegmentMetadata();

            var floorSign = pFloor.RecycleSign();
            if (floorSign != null) {
                floorSign.gameObject.SetActive(false);
                _recycledSigns.Recycle(floorSign);
            }

            pFloor.Cleanup();
            pFloor.gameObject.SetActive(false);

            // Special behaviours are removed before the floor returns to the shared pool; Unity
            // destroys them at the end of the frame.
            foreach (SpecialFloorBehavior specialBehavior in pFloor.GetComponents<SpecialFloorBehavior>()) {
                Object.Destroy(specialBehavior);
            }

            _floorPool.Recycle(pFloor);
        }

        /// <summary>
        /// Because _floorPool is static, this empties the floor pool for every generator, not just
        /// this one.
        /// </summary>
        public void ClearFloors() {
            Debug.LogWarning("FLOORS WERE CLEARED.");

            foreach (RandomizedPool<GameObject> recycledSegments in _recycledSegments) {
                while (!recycledSegments.IsEmpty) {
                    Object.Destroy(recycledSegments.Take().gameObject);
                }
            }

            while (!_recycledLeftSegments.IsEmpty) {
                Object.Destroy(_recycledLeftSegments.Take().gameObject);
            }

            while (!_recycledRightSegments.IsEmpty) {
                Object.Destroy(_recycledRightSegments.Take().gameObject);
            }

            while (!_floorPool.IsEmpty) {
                Object.Destroy(_floorPool.Take().gameObject);
            }

            _completedFloors.Clear();
        }
    }
}
