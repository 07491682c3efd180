/*
 * Loads a three-node road network from a JSON string through the same save-data types the game
 * reads. It then checks that PathFinder.GenerateRandomPath, started from the node at x 0, returns
 * the nodes at x 0, 1 and 2 in that order.
 */
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Paths;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The path finder over the priority queue.</summary>
    public class LibrariesTests
    {
        [Fact]
        public void PathFinderTakesShortestRouteOfSavedRoadNetwork()
        {
            // A-F directly is 10 long, A-B-F is 3: F is the farthest node (the only pick) and is reached through B.
            const string a = "{\"NodePosition\":{\"x\":0,\"y\":0}}", b = "{\"NodePosition\":{\"x\":1,\"y\":0}}", f = "{\"NodePosition\":{\"x\":2,\"y\":0}}";
            string af = "{\"FirstNode\":" + a + ",\"SecondNode\":" + f + ",\"Length\":10}";
            string ab = "{\"FirstNode\":" + a + ",\"SecondNode\":" + b + ",\"Length\":1}";
            string bf = "{\"FirstNode\":" + b + ",\"SecondNode\":" + f + ",\"Length\":2}";
            // Each edge is listed under both of its end nodes' keys, so every node sees all its
            // edges; the nodes map gives each key its node position.
            string json = "{\"RoadNetwork\":{\"network\":{\"000000\":[" + af + "," + ab + "],\"001000\":[" + ab + "," + bf + "],\"002000\":[" + af + "," + bf + "]}," +
                "\"nodes\":{\"000000\":" + a + ",\"001000\":" + b + ",\"002000\":" + f + "}}}";
            var saveData = TinyJSON.JSON.Load(json).Make<PathNetworkManagerSaveData>();
            var network = new PathNetwork();
            // The network is built only from the loaded save data, so the path below depends on
            // nothing but these three nodes and three edges.
            network.Load(saveData.RoadNetwork);

            // The start node is picked by position instead of by the order of GetNodes.
            var path = PathFinder.GenerateRandomPath(network, network.GetNodes().First(n => n.NodePosition.x == 0));

            Assert.Equal(new[] { 0, 1, 2 }, path.Select(n => (int)n.NodePosition.x));
        }
    }
}
