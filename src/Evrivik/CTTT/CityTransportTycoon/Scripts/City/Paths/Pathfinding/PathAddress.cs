/*
 * Holds a path node together with one path link as a pair; both properties stay settable after
 * construction.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding
{
    public class PathAddress
    {
        public PathAddress(PathNode sourceNode, PathLink link)
        {
            this.SourceNode = sourceNode;
            this.Link = link;
        }

        public PathNode SourceNode { get; set; }

        public PathLink Link { get; set; }
    }
}
