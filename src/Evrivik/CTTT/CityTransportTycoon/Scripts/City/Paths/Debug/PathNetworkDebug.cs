namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Debug
{
    using Enums;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
    using Evrivik.Core.Debugging;
    using Evrivik.Core.Singleton;

    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Editor gizmo overlay that draws the road and rail path networks: yellow node markers and
    /// labels, straight link lines, and the curves through each tile.
    /// </summary>
    public class PathNetworkDebug : MonoBehaviour
    {
        [SerializeField]
        private bool EnableRoadNetwork;
        [SerializeField]
        private bool EnableRailNetwork;

        private void Awake()
        {
            // Both flags are forced off when play starts, overriding the serialized inspector
            // values, so drawing has to be re-enabled in the inspector after Awake.
            this.EnableRailNetwork = false;
            this.EnableRoadNetwork = false;
        }

        public virtual void OnDrawGizmos()
        {
            // Nothing is drawn until the city is loaded, because curve drawing indexes
            // City.Instance.TileCollection by node position.
            if (!CityManager.GameLoadedAndInitialized || City.Instance.TileCollection == null)
                return;

            if (this.EnableRailNetwork) this.DrawRailNetwork();
            if (this.EnableRoadNetwork) this.DrawRoadNetwork();
        }

        private void DrawRailNetwork()
        {
            this.DrawPathNetwork(City.Instance.PathManager.RailNetwork, Color.black);
        }

        private void DrawRoadNetwork()
        {
            this.DrawPathNetwork(City.Instance.PathManager.RoadNetwork, Color.green);
        }

        protected void DrawPathNetwork(PathNetwork network, Color lineColor)
        {
            // Draw all nodes
            foreach (var node in network.GetNodes())
            {
                // Always draw the node label first
                DebugSystem.DrawLabel(
                    CityUtils.IndexToWorld(node.NodePosition, 1, 1),
                    $"N:{node.NodePosition}",
                    // Yellow color, bold font, 8pt
                    Color.yellow,
                    8,
                    FontStyle.Bold
                );

                // Always draw the node sphere
                DebugSystem.DrawSphere(
                    CityUtils.IndexToWorld(node.NodePosition, 1, 1),
                    3,
                    Color.yellow
                );
                

                // Handle drawing of all links
                foreach (var link in network.GetLinks(node))
                {
                    // Always draw a straight line first
                    DrawStraightLine(link, lineColor);

                    // Call the curve on each respective Link's FirstNode
                    DrawCurvesForTile(link.FirstNode, network, link, lineColor);
                    // Call the curve on each respective Link's SecondNode
                    DrawCurvesForTile(link.SecondNode, network, link, lineColor);
                }
            }
        }

        /// <summary>
        /// The label sits halfway between the two node world positions, e.g. ends at (0,0,0) and
        /// (10,0,0) put it at (5,0,0).
        /// </summary>
        private void DrawStraightLine(PathLink link, Color lineColor)
        {
            // Get the position of First Node from link 
            var posLeft = CityUtils.IndexToWorld(link.FirstNode.NodePosition, 1, 1);
            // Get the position of Second Node from link
            var posRight = CityUtils.IndexToWorld(link.SecondNode.NodePosition, 1, 1);

            DebugSystem.DrawLine(posLeft, posRight, lineColor);

            // Use the Mid point between the Link's Nodes to draw a label
            var midPoint = (posLeft + posRight) / 2;
            DebugSystem.DrawLabel(
                midPoint,
                $"L:S:{link.FirstNode.NodePosition}E:{link.SecondNode.NodePosition}",
                // Red color, bold font, 8pt
                Color.red,
                8,
                FontStyle.Bold
            );
        }

        private void DrawCurvesForTile(PathNode node, PathNetwork network, PathLink currentLink, Color color)
        {
            // fetch all of the links attached to the PathNode's NodePosition
            var links = network.GetLinks(node);
            // Remove ones that are equal to the currentLink
            links.Remove(currentLink);
            // Handle drawing the all links that we need to draw
            foreach (var link in links)
            {
                // find the link node that relates to our argument
                var currentLinkNode = (node.NodePosition == link.FirstNode.NodePosition) ? link.SecondNode.NodePosition : link.FirstNode.NodePosition;

                // currentLinkNode is the far end of the other link and linkNode is the far end of
                // currentLink; if both reach the same neighbour, the path just doubles back and no
                // curve is drawn.
                var linkNode = currentLink.FirstNode.NodePosition == node.NodePosition ?
                    currentLink.SecondNode.NodePosition : currentLink.FirstNode.NodePosition;

                // We can ignore drawing for a link where it's north is its south and such so ignore if the link nodes are the same
                if (currentLinkNode == linkNode) continue;

                // Figure out the Directions of each line
                var incomingDir = FindDirection(linkNode, node.NodePosition);
                // Example: linkNode (2,3), node (3,3), currentLinkNode (3,4) gives incoming East
                // and outgoing North.
                var outgoingDir = FindDirection(node.NodePosition, currentLinkNode);

                // Get the CityTile based on the provided position, so we can get the TileType
                var cityTile = City.Instance.TileCollection[node.NodePosition.x, node.NodePosition.y];

                // Handle drawing the curves properly based on the TileType
                var type = cityTile.InfrastructureConnectionType;
                // Draw the curves between the resulting infrastructure dir type, for whatever direction we are now traveling
                var positions = PathCurveRepository.GetPositions(type, incomingDir, outgoingDir, CityUtils.IndexToWorld(node.NodePosition, 0, 0), new Vector2(0, 0));
                // GetPositions returns null when the tile type is not registered or no curve
                // matches these directions.
                if (positions == null) continue;
                // Consecutive samples are joined, so a list with fewer than two points draws
                // nothing.
                for (var i = 0; i < positions.Count - 1; i++)
                {
                    DebugSystem.DrawLine(positions[i], positions[i + 1], color);
                }
            }
        }

        /// <summary>
        /// x increasing is East and y increasing is North; only direct horizontal or vertical
        /// neighbours give a direction.
        /// </summary>
        private DirectionType FindDirection(TileIndex startIndex, TileIndex endIndex)
        {
            if (startIndex.x < endIndex.x && startIndex.y == endIndex.y) return DirectionType.East;
            if (startIndex.x > endIndex.x && startIndex.y == endIndex.y) return DirectionType.West;
            if (startIndex.x == endIndex.x && startIndex.y < endIndex.y) return DirectionType.North;
            if (startIndex.x == endIndex.x && startIndex.y > endIndex.y) return DirectionType.South;

            // Equal or diagonal indexes log an error and fall through to None.
            DebugTools.LogError("Invalid Indexes passed to FindDirection()");
            return DirectionType.None;
        }
    }
}
