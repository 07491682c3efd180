/*
 * Tests against the shared running game that check how depot lines move the homes' goods, coins,
 * vehicles and satisfaction. Every test builds a depot beside the starting road, which runs along
 * x = 6 from y = 88 to 104. The bus line is built through the UI the way a player builds it, while
 * the truck line is saved directly through TransportLineEditor. Each test removes its depot in
 * finally with CloseLine, because the game is shared and a line left behind would change the goods
 * and coverage that later tests count. The sector tiles near the road are read before and after a
 * line runs, and the tests assert exact changes in the sectors' produced and consumed goods.
 */
using System;
using System.Linq;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.Time;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>
    /// A bus line the player draws along the starting road carries the homes' workers and shoppers until it is cut
    /// away; a truck depot with a line along that road and one truck earns coins the player collects, drives along its line,
    /// and moves the city's satisfaction in the HUD.
    /// </summary>
    [Collection("Game")]
    public class SimulationJobTests
    {
        /// <summary>
        /// Uids used both for cards in the inventory and for the depot and vehicle data in
        /// GameDatabase.
        /// </summary>
        private const int BusDepot = 1101;
        private const int Bus = 1201;
        private const int TruckDepot = 1301;
        private const int Truck = 1401;
        /// <summary>
        /// Tiles of the buildings whose sectors the bus test reads; all of them lie beside the
        /// starting road.
        /// </summary>
        private static readonly Point Homes = new Point(4, 90);
        private static readonly Point Industry = new Point(7, 96);
        private static readonly Point Shops = new Point(7, 90);

        private readonly GameFixture game;

        public SimulationJobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ABusLineCarriesTheHomesWorkersAndShoppersUntilItIsCutAwayFromThem()
        {
            game.ReturnToOverview();
            // Closes every existing depot, so the counts below change only by what the new line
            // carries; ToList snapshots the depots before they are removed.
            foreach (Depot other in City.Instance.EntityCollection.GetEntities().OfType<Depot>().ToList())
            {
                CloseLine(other);
            }
            Sector homes = SectorAt(Homes);
            Sector shops = SectorAt(Shops);
            Sector industry = SectorAt(Industry);
            int workers = homes.ProducedGoods[ResourceTypeEnum.Workers];
            int shoppers = homes.ProducedGoods[ResourceTypeEnum.Shoppers];
            int jobs = industry.ConsumedGoods[ResourceTypeEnum.Workers];
            int customers = shops.ConsumedGoods[ResourceTypeEnum.Shoppers];
            Depot depot = DrawBusLineWithTwoBuses();
            try
            {
                GameHost.RunFrames(30);
                // After 30 frames the line carries 30 units: the 20 shoppers and 10 workers
                // subtracted below.
                Assert.Equal(30, depot.TransportLine.CurrentLoad);
                Assert.Equal(shoppers - 20, homes.ProducedGoods[ResourceTypeEnum.Shoppers]);
                Assert.Equal(customers - 20, shops.ConsumedGoods[ResourceTypeEnum.Shoppers]);
                Assert.Equal(workers - 10, homes.ProducedGoods[ResourceTypeEnum.Workers]);
                Assert.Equal(jobs - 10, industry.ConsumedGoods[ResourceTypeEnum.Workers]);
                // The expected revenue works out as 10 * 30 / 150 = 2.
                Assert.Equal(10 * 30 / 150f, depot.SaveData.CurrentRevenue);

                Assert.True(GameHost.Click("DepotInfoPanelView/edit/editButton"));
                Assert.True(GameHost.Click("InfoPanelView/buildDelete/buildDeleteToggleButton"));
                // The road tile (6, 98) is dragged onto with delete mode on; after the confirm,
                // the homes, shops and industry are expected to be off the line.
                Vector2 cut = DepotJobTests.TileOnScreen(new Point(6, 98));
                GameHost.Drag(cut, cut, 1);
                using (MetaJobTests.LogRecorder log = new MetaJobTests.LogRecorder())
                {
                    Assert.True(GameHost.Click("InfoPanelView/confirm/confirmButton"), GameHost.Screen());
                    GameHost.RunFrames(30);
                    // The log is recorded only around the confirm and the frames that follow, so
                    // the check covers just the resolution after the cut.
                    Assert.DoesNotContain(log.Lines, line => line.Contains("Did not visit Node"));
                }
                // Every segment left in the depot's saved line must still reach the depot, so no
                // disconnected stub was saved.
                Assert.All(DepotJobTests.SavedDepot(depot)["transportLine"]["Segments"], segment => Assert.True((bool)segment["IsConnectedToDepot"]));
                Vector3[] busesBefore = depot.TransportVehicles.Select(bus => bus.transform.position).ToArray();
                GameHost.RunFrames(10);
                // Counts the active buses now standing somewhere new; both must still move on the
                // shortened line.
                Assert.Equal(2, depot.TransportVehicles.Count(bus => bus.gameObject.activeSelf && !busesBefore.Contains(bus.transform.position)));
                Assert.Equal(0, depot.TransportLine.CurrentLoad);
                // With the line cut away, every produced and consumed count is back to its value
                // from before the line existed, and coverage drops to zero.
                Assert.Equal(shoppers, homes.ProducedGoods[ResourceTypeEnum.Shoppers]);
                Assert.Equal(customers, shops.ConsumedGoods[ResourceTypeEnum.Shoppers]);
                Assert.Equal(workers, homes.ProducedGoods[ResourceTypeEnum.Workers]);
                Assert.Equal(jobs, industry.ConsumedGoods[ResourceTypeEnum.Workers]);
                Assert.Equal(0, CityManager.CityStats.SatisfactionTracker.CoverageValue);
            }
            finally
            {
                CloseLine(depot);
                // After CloseLine, the depot's removal is also announced as a BuildingRemoved
                // event.
                EventRelay.Dispatch(CityEvent.BuildingRemoved, depot);
            }
        }

        [Fact]
        public void TheDepotsCoinsPileUpAndTappingItsCoinBubbleBanksThem()
        {
            game.ReturnToOverview();
            Depot depot = OpenTruckLine(true);
            try
            {
                // Waits for the first delivery, so the depot is earning before time is pushed
                // forward.
                Assert.True(GameHost.RunUntil(() => depot.TransportLine.CurrentLoad > 0, 30));
                // Moving the last coin update a minute back makes a minute of coins due on the
                // next update.
                depot.SaveData.LastCoinUpdateTime -= TimeSpan.FromMinutes(1);
                // Time runs thirty times faster only until the bubble appears, and is reset both
                // here and in finally.
                TimeManager.Instance.SetTimeScale(30f);
                CoinGenPanel bubble = null;
                Assert.True(GameHost.RunUntil(() => (bubble = BubbleOver(depot)) != null, 70));
                TimeManager.Instance.SetTimeScale(1f);
                int stored = (int)depot.SaveData.CurrentCoinCount;
                int wallet = Player.Wallet.GetCoinBalance();
                // The stored amount must be at least 5% of storage and at most the full storage;
                // for example, a storage of 200 allows 10 to 200.
                Assert.InRange(stored, depot.StaticData.Storage * 5 / 100, depot.StaticData.Storage);

                bubble.GetComponentInChildren<Button>().onClick.Invoke();
                GameHost.RunFrames(2);
                // The stored amount was truncated from a float, so the bank can add one more coin;
                // for example, 12.7 stored is read as 12, and a gain of 12 or 13 passes.
                Assert.InRange(Player.Wallet.GetCoinBalance() - wallet, stored, stored + 1);
                // Only a fraction below one coin may remain after banking.
                Assert.True(depot.SaveData.CurrentCoinCount < 1f);
                Assert.False(bubble.gameObject.activeSelf);
            }
            finally
            {
                TimeManager.Instance.SetTimeScale(1f);
                CloseLine(depot);
            }
        }

        [Fact]
        public void ATruckAssignedToTheLineDrivesAlongItAndTheCityTrafficMoves()
        {
            game.ReturnToOverview();
            // The tutorial is marked complete so the depot panel's vehicle button can be used,
            // just as DrawBusLineWithTwoBuses does before building.
            if (!TutorialManager.Instance.IsTutorialCompleted)
            {
                TutorialManager.Instance.TutorialSaveComponent.SaveTutorialCompleted();
            }
            CardInventoryManager.Instance.AddCard(GameDatabase.Instance.GetCardByUid(Truck), 1);
            Depot depot = OpenTruckLine(false);
            try
            {
                City.Instance.SelectionManager.SelectEntity(depot);
                GameHost.RunFrames(2);
                Assert.True(GameHost.Click("DepotInfoPanelView/vehicle/vehicleButton"));
                Assert.True(GameHost.Click("TransportVehicleConfigView/cardParent/CardButton(Clone)"));
                Assert.True(GameHost.Click("TransportVehicleConfigView/confirmButton"));
                // The truck exists only once the confirm is processed, within ten frames.
                Assert.True(GameHost.RunUntil(() => depot.TransportVehicles.Count == 1, 10));
                TransportVehicle truck = depot.TransportVehicles[0];
                CityVehicle[] cars = City.Instance.VehicleCollection.GetVehicles().ToArray();
                Vector3[] carsBefore = cars.Select(car => car.transform.position).ToArray();
                Vector3 truckBefore = truck.transform.position;
                GameHost.RunFrames(30);

                // The truck's grid tile must stay on the road column x = 6 and inside the line's
                // span 88..104.
                Point truckTile = CityUtils.WorldToGrid(truck.transform.position, 1, 1, true);
                Assert.NotEqual(truckBefore, truck.transform.position);
                Assert.Equal(6, truckTile.x);
                Assert.InRange(truckTile.y, 88, 104);
                Assert.NotEmpty(cars);
                // Pairs each car with its earlier position by array index; at least one city car
                // must have moved in the same 30 frames.
                Assert.Contains(cars, car => car.transform.position != carsBefore[Array.IndexOf(cars, car)]);
            }
            finally
            {
                CloseLine(depot);
            }
        }

        [Fact]
        public void TheSatisfactionPanelShowsTheCoverageTheLinesDeliveryBrings()
        {
            game.ReturnToOverview();
            CitySatisfactionTracker satisfaction = CityManager.CityStats.SatisfactionTracker;
            // Totals the produced goods of every sector, across all sector lists, before the truck
            // line exists.
            int unfulfilled = City.Instance.SectorManager.Sectors.Values.SelectMany(sectors => sectors).Sum(sector => sector.ProducedGoods.Values.Sum());
            Depot depot = OpenTruckLine(true);
            try
            {
                GameHost.RunFrames(30);
                // The line fulfils 10 units within 30 frames.
                Assert.Equal(unfulfilled - 10, satisfaction.TotalUnfulfilledResources);
                // For example, 200 total and 50 unfulfilled give 100 - 100 * 50 / 200 = 75.
                Assert.Equal(100 - 100 * satisfaction.TotalUnfulfilledResources / satisfaction.TotalResources, satisfaction.CoverageValue);

                Assert.True(GameHost.Click("CityStatsHUDView/satisfaction"));
                string screen = GameHost.Screen();
                Assert.Contains("coverageText: " + satisfaction.CoverageValue + "%", screen);
                Assert.Contains("environmentText: " + satisfaction.EnvironmentValue + "%", screen);
                Assert.Contains("satisfactionValue: " + satisfaction.GlobalValue + "%", screen);
                // Clicks the satisfaction button a second time to close the panel; the result is
                // not asserted.
                GameHost.Click("CityStatsHUDView/satisfaction");
            }
            finally
            {
                CloseLine(depot);
            }
        }

        /// <summary>
        /// A bus depot placed from its card at the far end of the starting road, its line drawn from there along the whole road
        /// and two buses picked for it, as the player does; the depot's panel is then open.
        /// </summary>
        private static Depot DrawBusLineWithTwoBuses()
        {
            // Marks the tutorial complete if needed, then gives the depot card, two bus cards and
            // 250 coins before the build.
            if (!TutorialManager.Instance.IsTutorialCompleted)
            {
                TutorialManager.Instance.TutorialSaveComponent.SaveTutorialCompleted();
            }
            CardInventoryManager.Instance.AddCard(GameDatabase.Instance.GetCardByUid(BusDepot), 1);
            CardInventoryManager.Instance.AddCard(GameDatabase.Instance.GetCardByUid(Bus), 2);
            Player.Wallet.AddCoins(250, false);
            Point spot = FreeSpotBesideTheRoad();
            Assert.True(GameHost.Click("OverviewHUDView/depotsAndBuildingsButton"));
            Assert.True(GameHost.Click("DepotsAndBuildingsHUDView/goodsButton"));
            DepotJobTests.ClickCard(BusDepot);
            Assert.True(GameHost.Click("CardDetailsView/buildParent/buildButton"));
            // Drags from the screen centre onto the chosen spot over 10 steps to place the depot.
            GameHost.Drag(new Vector2(Screen.width / 2f, Screen.height / 2f), DepotJobTests.TileOnScreen(spot, 2), 10);
            Assert.True(GameHost.Click("InfoPanelView/confirm/confirmButton"));
            GameHost.RunFrames(30);
            // Draws the line from the road tile just past the depot's spot down to y = 88 over 40
            // drag steps, covering the homes, shops and industry.
            GameHost.Drag(DepotJobTests.TileOnScreen(new Point(6, spot.y + 1)), DepotJobTests.TileOnScreen(new Point(6, 88)), 40);
            Assert.True(GameHost.Click("InfoPanelView/confirm/confirmButton"), GameHost.Screen());
            // Clicking the bus card twice picks both buses before the confirm.
            DepotJobTests.ClickCard(Bus);
            DepotJobTests.ClickCard(Bus);
            Assert.True(GameHost.Click("TransportVehicleConfigView/confirmButton"), GameHost.Screen());
            // The depot is looked up by its spot, since the UI build returns nothing.
            return (Depot)CityUtils.GetEntityAtPos(spot);
        }

        /// <summary>
        /// A truck depot beside the starting road (x = 6), with its truck if asked, then its line along the whole road saved
        /// as the line editor's confirm does: the ends of placing the depot, assigning the truck and drawing the line.
        /// </summary>
        private static Depot OpenTruckLine(bool withTruck)
        {
            City city = City.Instance;
            Point spot = FreeSpotBesideTheRoad();
            // Creates and adds the depot directly, without a card or coins, unlike the bus path.
            Depot depot = (Depot)CityUtils.CreateEntity(GameDatabase.Instance.GetEntityDataByUID<DepotData>(TruckDepot), spot);
            city.EntityCollection.AddNewEntity(depot);
            depot.SaveData.CreationTime = TimeManager.Instance.CurrentTime;
            if (withTruck)
            {
                depot.AddVehicleData(GameDatabase.Instance.GetTransportVehicleDataByUID(Truck));
            }

            TransportLineEditor.Instance.SetDepot(depot);
            // Adds the 17 road tiles from 88 to 104 one by one, redrawing after each, as dragging
            // along the road would.
            for (int y = 88; y <= 104; y++)
            {
                TransportLineEditor.Instance.AddCityTile(city.TileCollection[6, y]);
                TransportLineEditor.Instance.DrawTransportLines(true);
            }
            // Drops tiles not connected to the depot before validating, and the assert requires a
            // valid line before SaveChanges.
            TransportLineEditor.Instance.RemoveDisconnectedTiles();
            Assert.True(TransportLineEditor.Instance.ValidateTransportLine());
            TransportLineEditor.Instance.SaveChanges();
            // Leaves the editor with no depot, so a later test or click does not edit this line.
            TransportLineEditor.Instance.ClearDataAndUnselectDepot();
            return depot;
        }

        /// <summary>Takes the depot away with its truck and line, as deleting it does, and lets the lines resolve again.</summary>
        private static void CloseLine(Depot depot)
        {
            City city = City.Instance;
            depot.ClearVehicleList(false);
            // These steps read depot.TransportLine, so they must run before ClearTranportLine
            // empties it.
            TransportLineResolutionSystem.RevertTransportLine(depot.TransportLine);
            city.EntityCollection.RemoveTransportLineFromTiles(depot.TransportLine);
            city.SectorManager.RemoveTransportLineFromSectors(depot.TransportLine);
            depot.ClearTranportLine();
            depot.ResetColorCode();
            city.EntityCollection.RemoveEntity(depot);
            city.SelectionManager.DeselectEntity();
            // Thirty frames let the remaining lines resolve again before the next test counts
            // goods.
            GameHost.RunFrames(30);
        }

        /// <summary>The coin bubble showing over this depot, if any.</summary>
        private static CoinGenPanel BubbleOver(Depot depot)
        {
            // Compares positions on the x–z plane only, so the bubble's height above the depot
            // does not matter; within one unit counts as over it.
            return UnityEngine.Object.FindObjectsOfType<CoinGenPanel>().FirstOrDefault(bubble =>
                Vector2.Distance(new Vector2(bubble.transform.position.x, bubble.transform.position.z), new Vector2(depot.CenterWorldPos.x, depot.CenterWorldPos.z)) < 1f);
        }

        /// <summary>The free 2x2 spot beside the starting road (x = 6) nearest its far end.</summary>
        private static Point FreeSpotBesideTheRoad()
        {
            City city = City.Instance;
            // Candidates are x = 4 and then x = 7, each with y from 103 down to 88. A spot is free
            // when its four tiles (x, y), (x + 1, y), (x, y + 1) and (x + 1, y + 1) are all empty,
            // taken as i % 2 and i / 2 for i = 0 to 3. First throws if no spot is free.
            return new[] { 4, 7 }.SelectMany(x => Enumerable.Range(88, 16).Reverse().Select(y => new Point(x, y)))
                .First(p => Enumerable.Range(0, 4).All(i => city.EntityCollection.GetEntityOnTile(city.TileCollection[p.x + i % 2, p.y + i / 2]) == null));
        }

        private static Sector SectorAt(Point tile)
        {
            // The cast fails if the entity on the tile is of another type.
            return City.Instance.SectorManager.GetSectorForBuilding((RCITBuilding)CityUtils.GetEntityAtPos(tile));
        }
    }
}
