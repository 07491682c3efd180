/*
 * Holds a connection between two path nodes together with its length, and lets TinyJSON save and
 * load it through the included properties. Two links are equal when they join the same two node
 * positions in either order. The hash code is built so that swapped nodes give the same value.
 * Length is whatever the caller supplies; nothing here computes it.
 */
using System;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    /// <summary>
    /// A PathLink  is simply a tuple 2, however it also contains position and dictionary information which are added as needed.
    /// </summary>
    [Serializable]
    public class PathLink
    {
        [Include]
        public PathNode FirstNode { get; set; }
        [Include]
        public PathNode SecondNode { get; set; }
        [Include]
        public float Length { get; set; }

        public PathLink()
        {

        }

        public PathLink(PathNode firstNode, PathNode secondNode, float length)
        {
            FirstNode = firstNode;
            SecondNode = secondNode;
            Length = length;
        }

        public override bool Equals(object obj)
        {             
            return obj != null && Equals((PathLink)obj);
        }

        public bool Equals(PathLink link)
        {
            // The second clause matches the endpoints swapped, so (0,0)-(5,0) equals (5,0)-(0,0).
            return (FirstNode.NodePosition == link.FirstNode.NodePosition && SecondNode.NodePosition == link.SecondNode.NodePosition)
                || (SecondNode.NodePosition == link.FirstNode.NodePosition && FirstNode.NodePosition == link.SecondNode.NodePosition);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Adding the two position hashes gives the same result in either node order, which
                // equal links need; unchecked lets the sum wrap on overflow.
                var hashCode = FirstNode != null ? FirstNode.NodePosition.GetHashCode() : 0;
                hashCode = hashCode + (SecondNode != null ? SecondNode.NodePosition.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
