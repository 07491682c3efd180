/*
 * Checks pure game rules without the running game. It covers how a tile's infrastructure type is
 * derived from its four neighbour connections and how patterns and directions rotate. It also
 * checks how tile edits are confirmed, reverted and carried through a TinyJSON round trip, and how
 * resource, card, building and transport enums map to mission goal filters. Composite puts the
 * four connections, in west, north, east, south order, into the dictionary the utility reads.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using TinyJSON;
using Xunit;

namespace CityTransportTycoon.Tests
{
    public class GameRulesTests
    {
        private static InfrastructureCompositeType Composite(InfrastructureType w, InfrastructureType n, InfrastructureType e, InfrastructureType s)
        {
            return InfrastructureUtil.GetInfrastructureCompositeTypeFromConnections(new Dictionary<DirectionType, InfrastructureType>
            {
                { DirectionType.West, w }, { DirectionType.North, n }, { DirectionType.East, e }, { DirectionType.South, s }
            });
        }

        [Fact]
        public void TileInfrastructureComesFromItsConnections()
        {
            const InfrastructureType G = InfrastructureType.Ground, R2 = InfrastructureType.Road2Lane,
                R4 = InfrastructureType.Road4Lane, Rail = InfrastructureType.Rail, None = InfrastructureType.None;

            // Road on the west and east sides with ground to the north and south makes a plain
            // two-lane road.
            InfrastructureCompositeType road = Composite(R2, G, R2, G);
            Assert.Equal(InfrastructureCompositeType.Road2Lane, road);
            Assert.True(road.IsRoad());
            Assert.False(road.IsRail() || road.IsTransition());

            // Rail across one axis and road across the other give a crossing, and subtracting the
            // rail leaves the road.
            InfrastructureCompositeType crossing = Composite(Rail, R2, Rail, R2);
            Assert.Equal(InfrastructureCompositeType.RailCrossing2Lane, crossing);
            Assert.True(crossing.IsRailCrossing());
            Assert.Equal(InfrastructureCompositeType.Road2Lane, crossing.Substract(InfrastructureCompositeType.Rail));

            // Roads with different lane counts meeting on one axis make a transition tile.
            Assert.True(Composite(R2, G, R4, G).IsTransition());
            Assert.Equal(InfrastructureCompositeType.Ground, Composite(G, G, G, G));
            // All None, unlike all Ground, yields water.
            Assert.Equal(InfrastructureCompositeType.Water, Composite(None, None, None, None));
            Assert.True(InfrastructureCompositeType.AllInfrastructure.Contains(InfrastructureCompositeType.RoadTram));

            // A north-east corner can be travelled north but not south, and a T open to the east,
            // south and west can be travelled west.
            Assert.True(InfrastructureConnectionType.CornerNE.CanTravelInDirection(DirectionType.North));
            Assert.False(InfrastructureConnectionType.CornerNE.CanTravelInDirection(DirectionType.South));
            Assert.True(InfrastructureConnectionType.TIntersectionESW.CanTravelInDirection(DirectionType.West));
        }

        [Fact]
        public void PatternsAndDirectionsTurnClockwise()
        {
            // Turning by 1 moves each west, north, east, south entry one place on and wraps the
            // last to the front: (R2, G, Rail, G) becomes (G, R2, G, Rail).
            List<InfrastructureType> turned = InfrastructureUtil.RotatePattern(
                InfrastructureType.Road2Lane, InfrastructureType.Ground, InfrastructureType.Rail, InfrastructureType.Ground, 1);
            Assert.Equal(new[] { InfrastructureType.Ground, InfrastructureType.Road2Lane, InfrastructureType.Ground, InfrastructureType.Rail }, turned);

            // Packing four types into one int and unpacking it returns them in order, Invalid
            // included.
            int pattern = InfrastructureUtil.ConstructInfrastructurePattern(
                InfrastructureType.RoadBus, InfrastructureType.Rail, InfrastructureType.Invalid, InfrastructureType.Road6Lane);
            Assert.Equal(new[] { InfrastructureType.RoadBus, InfrastructureType.Rail, InfrastructureType.Invalid, InfrastructureType.Road6Lane },
                InfrastructureUtil.DeconstructPattern(pattern));

            Assert.Equal(DirectionType.East, DirectionType.North.Rotate90());
            Assert.Equal(DirectionType.West, DirectionType.East.Reverse());
            Assert.True(DirectionType.South.IsOpposite(DirectionType.North));
            // Going from y = 3 to y = 7 is north, so y grows northward; going from x = 3 to x = 1
            // is west, and a diagonal step gives None.
            Assert.Equal(DirectionType.North, TileIndex.FindDirection(new TileIndex { x = 3, y = 3 }, new TileIndex { x = 3, y = 7 }));
            Assert.Equal(DirectionType.West, TileIndex.FindDirection(new TileIndex { x = 3, y = 3 }, new TileIndex { x = 1, y = 3 }));
            Assert.Equal(DirectionType.None, TileIndex.FindDirection(new TileIndex { x = 3, y = 3 }, new TileIndex { x = 4, y = 4 }));
        }

        [Fact]
        public void TileEditsRevertAndConfirmedStateSurvivesSaving()
        {
            var tile = new InfrastructureTileData(InfrastructureType.Ground, InfrastructureConnectionType.None);
            tile.InfrastructureConnections[DirectionType.East] = InfrastructureType.Rail;
            tile.SetInfrastructureConnectionType(InfrastructureConnectionType.DeadendE);
            // Confirming makes the rail dead end the state that a later revert returns to.
            tile.ConfirmChanges();
            // The revert drops this switch of every connection to four-lane road.
            tile.SetConnectionsToInfrastructureType(InfrastructureType.Road4Lane);
            tile.RevertChanges();
            Assert.Equal(InfrastructureType.Rail, tile.InfrastructureConnections[DirectionType.East]);
            Assert.Equal(InfrastructureConnectionType.DeadendE, tile.ConnectionType);

            // The data is built with 2, and only cell [1, 0] is set.
            var data = new InfrastructureData(2);
            data[1, 0] = tile;
            // BeforeEncode and AfterDecode wrap the TinyJSON dump and load; afterwards the unset
            // cell stays null, and the set cell keeps its connections and type.
            data.BeforeEncode();
            var loaded = JSON.Load(JSON.Dump(data)).Make<InfrastructureData>();
            loaded.AfterDecode();
            Assert.Null(loaded[0, 0]);
            Assert.Equal(InfrastructureType.Rail, loaded[1, 0].InfrastructureConnections[DirectionType.East]);
            // West was never set, so it keeps the Ground the tile was built with.
            Assert.Equal(InfrastructureType.Ground, loaded[1, 0].InfrastructureConnections[DirectionType.West]);
            Assert.Equal(InfrastructureConnectionType.DeadendE, loaded[1, 0].ConnectionType);
            Assert.True(new InfrastructureTileData(InfrastructureType.Invalid, InfrastructureConnectionType.None).IsInvalid());
        }

        [Fact]
        public void ResourceAndCardTypesMapToTheirRules()
        {
            // Food counts as goods and workers as commuters, while tourists count as neither.
            Assert.True(ResourceTypeEnum.Food.IsGoods());
            Assert.True(ResourceTypeEnum.Workers.IsCommuter());
            Assert.False(ResourceTypeEnum.Tourists.IsGoods() || ResourceTypeEnum.Tourists.IsCommuter());

            Assert.Equal(MissionGoalFilterEnum.Epic, CardRarityEnum.Epic.ToMissionGoalFilter());
            Assert.Equal(MissionGoalFilterEnum.Park, CardTypeEnum.Park.ToMissionGoalFilter());
            // RCIT cards map to no mission filter, unlike parks.
            Assert.Equal(MissionGoalFilterEnum.None, CardTypeEnum.RCIT.ToMissionGoalFilter());
            Assert.Equal(MissionGoalFilterEnum.Touristic, BuildingTypeEnum.Touristic.ToMissionGoalFilter());
            Assert.Equal(MissionGoalFilterEnum.ContainerTrain, TransportFamilyEnum.ContainterTrain.ToMissionGoalFilter());
        }
    }
}
