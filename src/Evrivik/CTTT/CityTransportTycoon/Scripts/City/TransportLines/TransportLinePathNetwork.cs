/*
 * Builds a path graph from a transport line's segments. Each distinct segment endpoint becomes a
 * node keyed by its tile index. Each node links to the far end of every segment that starts or
 * ends there, weighted by InfrastructureUtil.CalculateDistance over that segment's endpoints. The
 * nodes and network maps come from PathNetwork.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class TransportLinePathNetwork : PathNetwork
    {
        public TransportLinePathNetwork() : base()
        {
        }

        public void InitializeNetwork(TransportLine line)
        {
            // Both maps are cleared so that nodes from a previously loaded line do not remain.
            this.network.Clear();

            this.nodes.Clear();

            foreach (var segment in line.Segments)
            {
                // The ContainsKey checks add each endpoint only once. AddToNetwork finds every
                // segment sharing that index itself, so later segments ending there need no
                // further pass.
                if (!this.nodes.ContainsKey(segment.StartIndex))
                {
                    this.AddToNetwork(segment, segment.StartIndex, line);
                }

                if (!this.nodes.ContainsKey(segment.EndIndex))
                {
                    this.AddToNetwork(segment, segment.EndIndex, line);
                }
            }
        }

        void AddToNetwork(TransportLineSegment currentSegment, TileIndex index, TransportLine line)
        {
            PathNode currentNode = new PathNode(index);
            this.nodes.Add(index, currentNode);
            this.network.Add(currentNode.NodePosition, new System.Collections.Generic.List<PathLink>());

            // The first link goes to the far end of the segment that triggered this call.
            PathNode otherNode = new PathNode(currentSegment.StartIndex == index ? currentSegment.EndIndex : currentSegment.StartIndex);
            PathLink link = new PathLink(currentNode, otherNode, InfrastructureUtil.CalculateDistance(currentSegment.StartIndex, currentSegment.EndIndex));

            this.network[currentNode.NodePosition].Add(link);

            // All segments are rescanned for others touching this index. The Equals test stops the
            // triggering segment from being linked twice. Three segments meeting at one index
            // produce three links from it.
            foreach (var segment in line.Segments)
            {
                if (segment.StartIndex == index && !segment.Equals(currentSegment))
                {
                    otherNode = new PathNode(segment.EndIndex);
                    link = new PathLink(currentNode, otherNode, InfrastructureUtil.CalculateDistance(segment.StartIndex, segment.EndIndex));
                    this.network[currentNode.NodePosition].Add(link);
                }

                if (segment.EndIndex == index && !segment.Equals(currentSegment))
                {
                    otherNode = new PathNode(segment.StartIndex);
                    link = new PathLink(currentNode, otherNode, InfrastructureUtil.CalculateDistance(segment.StartIndex, segment.EndIndex));
                    this.network[currentNode.NodePosition].Add(link);
                }
            }
        }
    }
}
