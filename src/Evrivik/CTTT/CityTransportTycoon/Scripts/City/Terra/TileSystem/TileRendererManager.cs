/*
 * Keeps pooled TileRenderers only for city tiles in and near the camera's view. Initialize loads
 * the tile prefab and UV manager and creates the pool, and it must run before Update, Destroy or
 * the tile calls, which all use the static fields it fills. Each Update projects the four screen
 * corners onto the ground plane and turns them into grid bounds, padded by WIGGLE_ROOM and clamped
 * to the collection. It then compares those bounds with the previous frame: overlapping bounds
 * free or fill only the strips that left or entered, and disjoint bounds rebuild everything.
 * currentlyShowing links each visible tile to its renderer, and UpdateTileVisual and TintTile act
 * only on tiles held there.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;
using Debug = Evrivik.Core.Debugging.DebugTools;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem {
    public static class TileRendererManager {
        /// <summary>
        /// Passed as the pool's first constructor argument when Initialize creates it.
        /// </summary>
        public const int INITIAL_SIZE = 9000;

        /// <summary>
        /// The number of tiles on each side that are preloaded to make sure tiles are ready when we quickly pan the camera
        /// </summary>
        public const int WIGGLE_ROOM = 10;
        
        private static CityTileCollection cityTileCollectionObject;
        private static CityTileUVManager cityTileUVManager;

        /// <summary>
        /// Each key has exactly one acquired renderer; entries leave it only after their renderer
        /// has been recycled through TileRendererPair.Reset.
        /// </summary>
        private static Dictionary<CityTile, TileRendererPair> currentlyShowing;
        private static UPool.Pool<TileRenderer> tileRendererPool;

        /// <summary>
        /// Bounds used last frame, with left and bottom inclusive and right and top exclusive, as
        /// the tile loops read them.
        /// </summary>
        private static Rect prevRect;
        /// <summary>
        /// Reused every frame so RectOverlaps can fill it without allocating; it never needs more
        /// than the four side strips.
        /// </summary>
        private static List<DifferenceRect> diffRects;

        public static void Initialize(CityTileCollection cityTileCollection) {
            var tilePrefab = Resources.Load<TileRenderer>(ResourceReference.LoadedData.CityTilePath);

            cityTileUVManager = Object.Instantiate(Resources.Load<CityTileUVManager>(ResourceReference.LoadedData.CityTileUVManagerPath));

            tileRendererPool = new UPool.Pool<TileRenderer>(INITIAL_SIZE, tilePrefab.gameObject, null, false);

            currentlyShowing = new Dictionary<CityTile, TileRendererPair>();
            cityTileCollectionObject = cityTileCollection;

            // An all-zero rect has no area and so overlaps nothing, which sends the first Update
            // into ReassignAllTiles.
            prevRect.left = 0;
            prevRect.right = 0;
            prevRect.top = 0;
            prevRect.bottom = 0;

            diffRects = new List<DifferenceRect>(4);
        }

        public static void Update() {
            if (!CityManager.GameLoadedAndInitialized) {
                return;
            }
            
            UnityEngine.Camera cityCamera = CityManager.CityCamera;
            if (cityCamera == null) {
                return;
            }
            
            // Updating stops whenever the UV manager object is missing or disabled, since every
            // tile visual needs it.
            if (cityTileUVManager == null || !cityTileUVManager.isActiveAndEnabled) {
                return;
            }

            // Calculate the boundary of the City for culling (setting up tiles only when within the camera's view)
            var botLeft = cityCamera.ScreenPointToRay(new Vector3(0, Screen.height, cityCamera.nearClipPlane));
            var botRight = cityCamera.ScreenPointToRay(new Vector3(Screen.width, Screen.height, cityCamera.nearClipPlane));
            var topLeft = cityCamera.ScreenPointToRay(new Vector3(0, 0, cityCamera.nearClipPlane));
            var topRight = cityCamera.ScreenPointToRay(new Vector3(Screen.width, 0, cityCamera.nearClipPlane));
            Vector3 originBotLeft, originBotRight, originTopLeft, originTopRight;
            // A corner whose ray misses the ground plane, such as one pointing above the horizon,
            // keeps Vector3.one as its point.
            originBotLeft = originBotRight = originTopLeft = originTopRight = Vector3.one;

            // The ground plane at height 0 with an upward normal, which all four corner rays are
            // cast against.
            var plane = new Plane(Vector3.up, 0f);
            if (plane.Raycast(botLeft, out var distance)) {
                originBotLeft = botLeft.GetPoint(distance);
            }

            if (plane.Raycast(botRight, out distance)) {
                originBotRight = botRight.GetPoint(distance);
            }

            if (plane.Raycast(topLeft, out distance)) {
                originTopLeft = topLeft.GetPoint(distance);
            }

            if (plane.Raycast(topRight, out distance)) {
                originTopRight = topRight.GetPoint(distance);
            }

            var bl = originBotLeft.WorldToGrid();
            var br = originBotRight.WorldToGrid();
            var tl = originTopLeft.WorldToGrid();
            var tr = originTopRight.WorldToGrid();

            // Taking the min and max over all four corners gives the axis-aligned box around the
            // view footprint, which is not a rectangle under perspective, so the corner labels do
            // not affect the result.
            var leftBound = Mathf.Min(bl.x, Mathf.Min(br.x, Mathf.Min(tl.x, tr.x)));
            var rightBound = Mathf.Max(bl.x, Mathf.Max(br.x, Mathf.Max(tl.x, tr.x)));
            var bottomBound = Mathf.Min(bl.y, Mathf.Min(br.y, Mathf.Min(tl.y, tr.y)));
            var topBound = Mathf.Max(bl.y, Mathf.Max(br.y, Mathf.Max(tl.y, tr.y)));

            Rect newRect;
            // Example with WIGGLE_ROOM 10 and CollectionSize 100: grid bounds 35 to 60 become left
            // 25 and right 70, while a left bound of 3 clamps to 0 and a right bound of 95 clamps
            // to 100, which is still in range because right is exclusive.
            newRect.left = Mathf.Max(0, leftBound - WIGGLE_ROOM);
            newRect.right = Mathf.Min(cityTileCollectionObject.CollectionSize, rightBound + WIGGLE_ROOM);
            newRect.bottom = Mathf.Max(0, bottomBound - WIGGLE_ROOM);
            newRect.top = Mathf.Min(cityTileCollectionObject.CollectionSize, topBound + WIGGLE_ROOM);

            // Identical bounds give an overlap with no strips, so nothing is done; bounds that
            // share no tiles, after a camera jump for example, release and reacquire everything.
            if (RectOverlaps(prevRect, newRect, ref diffRects)) {
                if (diffRects.Count > 0) {
                    UpdateTiles(diffRects);
                }
            } else {
                ReassignAllTiles(newRect);
            }

            prevRect = newRect;
        }

        /// <summary>
        /// The pool's own Destroy removes every renderer, so the dictionary is only cleared and its
        /// renderers are not recycled one by one; Initialize must have run, since currentlyShowing
        /// is only created there.
        /// </summary>
        public static void Destroy() { 
            if (tileRendererPool != null) {
                // This will also destroy all active TileRenderers
                tileRendererPool.Destroy(true);
                tileRendererPool = null;
            }

            currentlyShowing.Clear();
        }

        /// <summary>
        /// Only tiles with a renderer are refreshed now; a tile out of view gets its current visual
        /// when AddTile shows it.
        /// </summary>
        public static void UpdateTileVisual(CityTile tile) {
            if (currentlyShowing.TryGetValue(tile, out var renderer)) {
                UpdateTileUV(renderer.TileRenderer, tile);
            }
        }

        /// <summary>
        /// The tint goes to the tile's current renderer only and is not recorded anywhere in this
        /// class.
        /// </summary>
        public static void TintTile(CityTile tile, Color color, float strength) {
            if (currentlyShowing.TryGetValue(tile, out var renderer)) {
                renderer.TileRenderer.Tint(color, strength);
            }
        }

        /// <summary>
        /// Returns false when the rects share no tiles; otherwise it fills diffRects with one strip
        /// for each side that moved, marked isNew when the strip belongs to newRect (to show) or
        /// not (to release). Example: prev x 0 to 20 and new x 5 to 25, both y 0 to 20, overlap at
        /// x 5 to 20, giving an old strip x 0 to 5 and a new strip x 20 to 25, each spanning y 0 to
        /// 20.
        /// </summary>
        private static bool RectOverlaps(Rect prevRect, Rect newRect, ref List<DifferenceRect> diffRects) {
            diffRects.Clear();

            if (prevRect.Equals(newRect)) {
                return true;
            }

            Rect overlapRect;
            overlapRect.left = Mathf.Max(prevRect.left, newRect.left);
            overlapRect.right = Mathf.Min(prevRect.right, newRect.right);
            overlapRect.bottom = Mathf.Max(prevRect.bottom, newRect.bottom);
            overlapRect.top = Mathf.Min(prevRect.top, newRect.top);

            // Edges that only touch also count as no overlap, because right and top are exclusive.
            if (overlapRect.left >= overlapRect.right || overlapRect.bottom >= overlapRect.top) {
                // Rects don't overlap
                return false;
            }

            DifferenceRect leftRect;
            // Side strips span their rect's full height or width, so a corner can fall in two
            // strips; AddTiles and ResetTiles skip tiles that are already in the state they
            // produce, so a repeat is harmless.
            if (prevRect.left != newRect.left) {
                leftRect.rect.left = Mathf.Min(prevRect.left, newRect.left);
                leftRect.rect.right = overlapRect.left;
                leftRect.isNew = leftRect.rect.left == newRect.left;
                leftRect.rect.bottom = leftRect.isNew ? newRect.bottom : prevRect.bottom;
                leftRect.rect.top = leftRect.isNew ? newRect.top : prevRect.top;

                diffRects.Add(leftRect);
            }

            DifferenceRect rightRect;
            if (prevRect.right != newRect.right) {
                rightRect.rect.left = overlapRect.right;
                rightRect.rect.right = Mathf.Max(prevRect.right, newRect.right);
                rightRect.isNew = rightRect.rect.right == newRect.right;
                rightRect.rect.bottom = rightRect.isNew ? newRect.bottom : prevRect.bottom;
                rightRect.rect.top = rightRect.isNew ? newRect.top : prevRect.top;

                diffRects.Add(rightRect);
            }

            DifferenceRect topRect;
            if (prevRect.top != newRect.top) {
                topRect.rect.bottom = overlapRect.top;
                topRect.rect.top = Mathf.Max(prevRect.top, newRect.top);
                topRect.isNew = topRect.rect.top == newRect.top;
                topRect.rect.left = topRect.isNew ? newRect.left : prevRect.left;
                topRect.rect.right = topRect.isNew ? newRect.right : prevRect.right;

                diffRects.Add(topRect);
            }

            DifferenceRect bottomRect;
            if (prevRect.bottom != newRect.bottom) {
                bottomRect.rect.bottom = Mathf.Min(prevRect.bottom, newRect.bottom);
                bottomRect.rect.top = overlapRect.bottom;
                bottomRect.isNew = bottomRect.rect.bottom == newRect.bottom;
                bottomRect.rect.left = bottomRect.isNew ? newRect.left : prevRect.left;
                bottomRect.rect.right = bottomRect.isNew ? newRect.right : prevRect.right;

                diffRects.Add(bottomRect);
            }

            return true;
        }

        private static void UpdateTiles(List<DifferenceRect> diffRects) {
            // Old strips go first so renderers freed by ResetTiles are back in the pool before
            // AddTiles acquires new ones; only the isNew order matters, so the unstable sort is
            // enough.
            diffRects.Sort(DifferenceRectComparer);

            foreach (var diffRect in diffRects) {
                if (diffRect.isNew) {
                    AddTiles(diffRect.rect);
                } else {
                    ResetTiles(diffRect.rect);
                }
            }
        }

        /// <summary>
        /// Orders a strip with isNew false before one with isNew true and treats strips with the
        /// same flag as equal.
        /// </summary>
        private static int DifferenceRectComparer(DifferenceRect a, DifferenceRect b) {
            if (a.isNew == b.isNew) {
                return 0;
            }

            if (a.isNew) {
                return 1;
            }

            return -1;
        }

        private static void AddTiles(Rect tileBounds) {
            for (var x = tileBounds.left; x < tileBounds.right; x++) {
                for (var y = tileBounds.bottom; y < tileBounds.top; y++) {
                    var tile = cityTileCollectionObject[x, y];
                    if (tile == null) {
                        continue;
                    }

                    // Dictionary.Add throws on a duplicate key, and a tile can already be showing
                    // when strips share a corner.
                    if (currentlyShowing.ContainsKey(tile)) {
                        continue;
                    }

                    AddTile(tile);
                }
            }
        }

        private static void ResetTiles(Rect tileBounds) {
            for (var x = tileBounds.left; x < tileBounds.right; x++) {
                for (var y = tileBounds.bottom; y < tileBounds.top; y++) {
                    var tile = cityTileCollectionObject[x, y];
                    if (tile == null) {
                        continue;
                    }

                    if (!currentlyShowing.ContainsKey(tile)) {
                        continue;
                    }

                    // Recycles the renderer to the pool before the entry is dropped, so no
                    // acquired renderer is left without a tile.
                    currentlyShowing[tile].Reset();
                    currentlyShowing.Remove(tile);
                }
            }
        }

        /// <summary>
        /// Releases every renderer first, then acquires one for each non-null tile inside the new
        /// bounds.
        /// </summary>
        private static void ReassignAllTiles(Rect tileBounds) {
            foreach (var pair in currentlyShowing) {
                pair.Value.Reset();
            }

            currentlyShowing.Clear();

            for (var x = tileBounds.left; x < tileBounds.right; x++) {
                for (var y = tileBounds.bottom; y < tileBounds.top; y++) {
                    var tile = cityTileCollectionObject[x, y];
                    if (tile == null) {
                        continue;
                    }

                    if (currentlyShowing.ContainsKey(tile)) {
                        continue;
                    }

                    AddTile(tile);
                }
            }
        }

        private static void AddTile(CityTile cityTile) {
            var tileRenderer = tileRendererPool.Acquire();

            // Only the first call on a pooled renderer stores the manager; later calls return
            // false and change nothing.
            tileRenderer.SetCityTiler(cityTileUVManager);
            tileRenderer.transform.position = cityTile.CityIndex.IndexToWorld();
            
            UpdateTileUV(tileRenderer, cityTile);

            // Track the renderer to return when removed
            var pair = new TileRendererPair {Tile = cityTile, TileRenderer = tileRenderer};

            currentlyShowing.Add(cityTile, pair);
        }

        /// <summary>
        /// Picks one of three visuals. An Invalid composite shows the locked ground. A Ground
        /// composite shows its ground type, where None becomes Occupied or Normal depending on
        /// whether an entity stands on the tile. Any other composite shows a path pattern, and
        /// ApplyPathUV hides the tile when the composite is None.
        /// </summary>
        private static void UpdateTileUV(TileRenderer tileRenderer, CityTile cityTile) {
            if (cityTile.InfrastructureCompositeType == InfrastructureCompositeType.Invalid) {
                tileRenderer.ApplyGroundPathUV(GroundType.Invalid);
            } else if (cityTile.InfrastructureCompositeType == InfrastructureCompositeType.Ground) {
                var groundType = cityTile.GroundType;
                if (groundType == GroundType.None) {
                    groundType = City.Instance.EntityCollection.IsTileOccupied(cityTile) ? GroundType.Occupied : GroundType.Normal;
                }
                
                tileRenderer.ApplyGroundPathUV(groundType);
            } else {
                tileRenderer.ApplyPathUV(cityTile.InfrastructureCompositeType, cityTile.InfrastructureConnectionType);
            }
        }

        /// <summary>
        /// Stores a visible tile with its renderer; Reset hands the renderer back to its pool.
        /// </summary>
        private struct TileRendererPair {
            public TileRenderer TileRenderer { get; set; }
            public CityTile     Tile         { get; set; }

            public void Reset() {
                TileRenderer.Recycle();
                Tile = null;
            }
        }

        /// <summary>
        /// Integer grid bounds, with left and bottom inclusive and right and top exclusive; Equals
        /// compares all four fields.
        /// </summary>
        private struct Rect {
            public int left;
            public int right;
            public int top;
            public int bottom;

            public bool Equals(Rect other) {
                return left == other.left && right == other.right && top == other.top && bottom == other.bottom;
            }
        }

        /// <summary>
        /// A strip between two frames' bounds; isNew says whether its tiles should be shown or
        /// released.
        /// </summary>
        private struct DifferenceRect {
            public bool isNew;

            // If isNew is TRUE, rect is the new rect
            // else rect is the old rect.
            public Rect rect;
        }
    }
}
