using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    /// <summary>
    /// PathNodes are used in to locate positions on the network. 
    /// 
    /// They are important to differentiate what the intersections are on a road network, how long different links are, and how to connect to other networks, for example. 
    /// </summary>
    [Serializable]
    public class PathNode
    {
        /// <summary>
        /// TinyJSON's Include attribute marks this property for encoding and decoding.
        /// </summary>
        [Include]
        public TileIndex NodePosition { get; set; }

        /// <summary>
        /// Lets the decoder create a node before it sets NodePosition.
        /// </summary>
        public PathNode()
        {

        }

        public PathNode(TileIndex index)
        {
            NodePosition = index;
        }
    }
}
