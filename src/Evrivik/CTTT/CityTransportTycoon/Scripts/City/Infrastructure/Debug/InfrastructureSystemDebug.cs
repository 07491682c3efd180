/*
 * Draws gizmo labels for the city tiles that lie roughly under the middle of the screen, showing
 * each tile's infrastructure type per side and its connection type. OnDrawGizmos casts rays
 * through four screen points onto the ground plane and converts the hits to grid cells. It then
 * takes the bounding box of those cells, clamped to the tile collection, and calls
 * DrawDebugForTile for every non-null tile inside it. Nothing is drawn unless showTileDebug is
 * set, the game is loaded and the tile collection exists.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.Core.Singleton;
using Evrivik.Core.Types;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure.Debug {
    public class InfrastructureSystemDebug : MonoBehaviour {

        /// <summary>
        /// Can be toggled in the Inspector, but Awake sets it to false each time the component
        /// wakes, so it has to be switched on again after that.
        /// </summary>
        [SerializeField] private bool showTileDebug;

        public void Awake() {
            showTileDebug = false;
        }

        public void OnDrawGizmos() {
            if (!showTileDebug) { return; }

            if (!CityManager.GameLoadedAndInitialized || City.Instance.TileCollection == null) { return; }

            UnityEngine.Camera cityCamera = CityManager.CityCamera;

            // These fractions bound the central 30% of the screen's width and height; on a
            // 1920x1080 screen the corners run from x 672 to 1248 and y 378 to 702 pixels.
            float percentOfScreenRectLeft = 0.35f;
            float percentOfScreenRectRight = 0.65f;

            float percentOfScreenRectTop = 0.65f;
            float percentOfScreenRectBottom = 0.35f;

            // Each ray starts at the near clip plane through one corner of that central rectangle.
            Ray rayToTopLeftCorner = cityCamera.ScreenPointToRay(new Vector3(Screen.width * percentOfScreenRectLeft, Screen.height * percentOfScreenRectTop, cityCamera.nearClipPlane));
            Ray rayToTopRightCorner = cityCamera.ScreenPointToRay(new Vector3(Screen.width * percentOfScreenRectRight, Screen.height * percentOfScreenRectTop, cityCamera.nearClipPlane));
            Ray rayToBottomLeftCorner = cityCamera.ScreenPointToRay(new Vector3(Screen.width * percentOfScreenRectLeft, Screen.height * percentOfScreenRectBottom, cityCamera.nearClipPlane));
            Ray rayToBottomRightCorner = cityCamera.ScreenPointToRay(new Vector3(Screen.width * percentOfScreenRectRight, Screen.height * percentOfScreenRectBottom, cityCamera.nearClipPlane));

            float distToPlane;
            // Each corner starts at Vector3.one and keeps that value if its ray misses the plane,
            // for example when the ray points level with the ground or away from it.
            Vector3 topLeft = Vector3.one;
            Vector3 topRight = Vector3.one;
            Vector3 bottomLeft = Vector3.one;
            Vector3 bottomRight = Vector3.one;
            // Horizontal plane through the origin with an upward normal, so the ground is taken to
            // be at y = 0.
            Plane groundPlane = new Plane(Vector3.up, 0);

            if (groundPlane.Raycast(rayToTopLeftCorner, out distToPlane)) { topLeft = rayToTopLeftCorner.GetPoint(distToPlane); }
            if (groundPlane.Raycast(rayToTopRightCorner, out distToPlane)) { topRight = rayToTopRightCorner.GetPoint(distToPlane); }
            if (groundPlane.Raycast(rayToBottomLeftCorner, out distToPlane)) { bottomLeft = rayToBottomLeftCorner.GetPoint(distToPlane); }
            if (groundPlane.Raycast(rayToBottomRightCorner, out distToPlane)) { bottomRight = rayToBottomRightCorner.GetPoint(distToPlane); }

            Point gridTopLeft = CityUtils.WorldToGrid(topLeft, 1, 1, false);
            Point gridTopRight = CityUtils.WorldToGrid(topRight, 1, 1, false);
            Point gridBottomLeft = CityUtils.WorldToGrid(bottomLeft, 1, 1, false);
            Point gridBottomRight = CityUtils.WorldToGrid(bottomRight, 1, 1, false);

            // Under a tilted perspective camera the four hit points form a trapezoid rather than
            // an aligned square, so the minimum and maximum over all four corners give a grid box
            // that encloses it.
            int gridLeft = Mathf.Min(gridTopLeft.x, Mathf.Min(gridTopRight.x, Mathf.Min(gridBottomLeft.x, gridBottomRight.x)));
            int gridRight = Mathf.Max(gridTopLeft.x, Mathf.Max(gridTopRight.x, Mathf.Max(gridBottomLeft.x, gridBottomRight.x)));
            int gridBottom = Mathf.Min(gridTopLeft.y, Mathf.Min(gridTopRight.y, Mathf.Min(gridBottomLeft.y, gridBottomRight.y)));
            int gridTop = Mathf.Max(gridTopLeft.y, Mathf.Max(gridTopRight.y, Mathf.Max(gridBottomLeft.y, gridBottomRight.y)));

            Rect boundaries;
            // Each side is clamped to the collection, and the loops below use exclusive upper
            // bounds, so the indices stay between 0 and CollectionSize - 1.
            boundaries.left = Mathf.Max(0, gridLeft);
            boundaries.right = Mathf.Min(City.Instance.TileCollection.CollectionSize, gridRight);
            boundaries.bottom = Mathf.Max(0, gridBottom);
            boundaries.top = Mathf.Min(City.Instance.TileCollection.CollectionSize, gridTop);

            for (int x = boundaries.left; x < boundaries.right; x++) {
                for (int y = boundaries.bottom; y < boundaries.top; y++) {
                    CityTile tile = City.Instance.TileCollection[x, y];
                    // Empty cells in the collection are skipped rather than labelled.
                    if (tile == null) { continue; }

                    DrawDebugForTile(tile);
                }
            }
        }

        /// <summary>
        /// Private integer box for the grid bounds; inside this class it hides UnityEngine.Rect.
        /// Equals compares all four edges.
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
        /// Writes the tile's infrastructure type for each side in blue, offset from the tile centre
        /// in world units towards that side, and writes the tile's connection type in yellow just
        /// north of the centre.
        /// </summary>
        private void DrawDebugForTile(CityTile tile) {
            Vector3 tileCenter = CityUtils.GridToWorld((Point) tile.CityIndex, 1, 1, 0f);

            int fontSize = 5;

            DebugSystem.DrawLabel(tileCenter - new Vector3(5f, 0f), string.Format(tile.GetInfrastructureTypeInDirection(DirectionType.West).ToString()), Color.blue, fontSize, FontStyle.Bold);
            DebugSystem.DrawLabel(tileCenter + new Vector3(0f, 0f, 5), string.Format(tile.GetInfrastructureTypeInDirection(DirectionType.North).ToString()), Color.blue, fontSize, FontStyle.Bold);
            DebugSystem.DrawLabel(tileCenter + new Vector3(2.5f, -2f, 0), string.Format(tile.GetInfrastructureTypeInDirection(DirectionType.East).ToString()), Color.blue, fontSize, FontStyle.Bold);
            DebugSystem.DrawLabel(tileCenter - new Vector3(0, 0, 4), string.Format(tile.GetInfrastructureTypeInDirection(DirectionType.South).ToString()), Color.blue, fontSize, FontStyle.Bold);

            DebugSystem.DrawLabel(tileCenter + new Vector3(0, 0, 2.5f), string.Format(tile.InfrastructureConnectionType.ToString()), Color.yellow, fontSize, FontStyle.Bold);
        }
    }

}
