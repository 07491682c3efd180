using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The game's database and save components decoding through TinyJSON, and the path finder over the priority queue.</summary>
    public class LibrariesTests
    {
        [Fact]
        public void DepotDatabaseDecodesDepotsFile()
        {
            // Built without its constructor so that it does not register "Depots" with the static DatabaseLoader of this process.
            var component = (DepotDatabaseComponent)RuntimeHelpers.GetUninitializedObject(typeof(DepotDatabaseComponent));
            const string json = "{\"7\":{\"@type\":\"Unknown.Hint\",\"uid\":7,\"fi\":\"BusDepot\",\"width\":2,\"length\":3,\"height\":1," +
                "\"contentUnlockCondition\":1,\"unlockValue\":4,\"resourceType\":[\"Shoppers\",\"Workers\"],\"TransportFamily\":1," +
                "\"InfrastructureGroup\":\"Road\",\"VehicleSlots\":3,\"MaxLength\":20,\"Storage\":5,\"unknownKey\":true}}";

            Assert.True(component.LoadFromJSON(json));

            var depot = component.TypedData[7];
            Assert.Equal(7, depot.uid);
            Assert.Equal("City/Depots/BusDepot", depot.GetAssetPath());
            Assert.Equal(new[] { 2, 3, 1 }, new[] { depot.Width, depot.Length, depot.Height });
            Assert.Equal(4, depot.unlockValue);
            Assert.Equal("Shoppers,Workers", string.Join(",", depot.ResourcesItCanCarry));
            Assert.Equal(TransportFamilyEnum.Bus, depot.TransportFamily);
            Assert.Equal("Road", depot.InfrastructureGroup.ToString());
            Assert.Equal(new[] { 3, 20, 5 }, new[] { depot.VehicleSlots, depot.MaxLength, depot.Storage });
            Assert.ThrowsAny<Exception>(() => component.LoadFromJSON("{\"7\":{\"uid\":"));
        }

        [Fact]
        public void MissionSaveDecodesAndRoundTrips()
        {
            var component = new MissionSystemSaveComponent();
            try
            {
                const string json = "{\"ActiveMissions\":[{\"ID\":12,\"CurrentAmount\":3,\"GoalAmount\":10.5,\"CurrentState\":\"InProgress\"," +
                    "\"IsNew\":true,\"StartedTime\":{\"year\":2020,\"month\":5,\"day\":17,\"hour\":8}}],\"CompletedMissions\":[1,4]}";

                for (int pass = 0; pass < 2; pass++)
                {
                    Assert.True(component.LoadFromJSON(pass == 0 ? json : TinyJSON.JSON.Dump(component.SaveData)));

                    var data = (MissionSystemSaveData)component.SaveData;
                    MissionSaveData mission = data.ActiveMissions.Single();
                    Assert.Equal(12, mission.ID);
                    Assert.Equal(10.5f, mission.GoalAmount);
                    Assert.Equal("InProgress", mission.CurrentState.ToString());
                    Assert.True(mission.IsNew);
                    Assert.Equal(new DateTime(2020, 5, 17, 8, 1, 1, 1), mission.StartedTime.DateTime);
                    Assert.Equal(new[] { 1, 4 }, data.CompletedMissions);
                }
            }
            finally
            {
                component.Dispose();
            }
        }

        [Fact]
        public void PathFinderTakesShortestRouteOfSavedRoadNetwork()
        {
            // A-F directly is 10 long, A-B-F is 3: F is the farthest node (the only pick) and is reached through B.
            const string a = "{\"NodePosition\":{\"x\":0,\"y\":0}}", b = "{\"NodePosition\":{\"x\":1,\"y\":0}}", f = "{\"NodePosition\":{\"x\":2,\"y\":0}}";
            string af = "{\"FirstNode\":" + a + ",\"SecondNode\":" + f + ",\"Length\":10}";
            string ab = "{\"FirstNode\":" + a + ",\"SecondNode\":" + b + ",\"Length\":1}";
            string bf = "{\"FirstNode\":" + b + ",\"SecondNode\":" + f + ",\"Length\":2}";
            string json = "{\"RoadNetwork\":{\"network\":{\"000000\":[" + af + "," + ab + "],\"001000\":[" + ab + "," + bf + "],\"002000\":[" + af + "," + bf + "]}," +
                "\"nodes\":{\"000000\":" + a + ",\"001000\":" + b + ",\"002000\":" + f + "}}}";
            var saveData = TinyJSON.JSON.Load(json).Make<PathNetworkManagerSaveData>();
            var network = new PathNetwork();
            network.Load(saveData.RoadNetwork);

            var path = PathFinder.GenerateRandomPath(network, network.GetNodes().First(n => n.NodePosition.x == 0));

            Assert.Equal(new[] { 0, 1, 2 }, path.Select(n => (int)n.NodePosition.x));
        }
    }
}
