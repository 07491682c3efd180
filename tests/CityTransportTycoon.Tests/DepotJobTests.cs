/*
 * Drives the running game through its own UI to place a building and a bus depot, draw the depot's
 * line along the starting road, add and remove buses and raise the ticket price. After each step
 * it checks the city, the wallet, the card inventory, the input mode, the open views and the save
 * file. Every class in the Game collection shares one running game, so each test begins with
 * Prepare or PlaceDepot and ends with LeaveToOverview to clear what the previous test left.
 * PlaceFromCard, ClickCard and DrawLine press buttons and drag between screen points that
 * TileOnScreen works out from free tiles found by FreeSpot.
 */
using System.IO;
using System.Linq;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>Placing a building or depot from its card, drawing the depot's line, assigning its vehicles and pricing its tickets.</summary>
    [Collection("Game")]
    public class DepotJobTests
    {
        /// <summary>
        /// Card uids looked up in the game database and the card inventory; a placed entity's
        /// StaticData and a vehicle's data report the same uid.
        /// </summary>
        private const int ResidentialCard = 101;
        private const int BusDepotCard = 1101;
        private const int BusCard = 1201;

        /// <summary>
        /// The one running game shared by every class in the Game collection, so state left by one
        /// test carries into the next.
        /// </summary>
        private readonly GameFixture game;

        public DepotJobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void APlayerPlacesABuildingFromItsCard()
        {
            Prepare(ResidentialCard, BusDepotCard);
            int coins = Player.Wallet.GetCoinBalance();
            int copies = Copies(ResidentialCard);
            int entities = City.Instance.EntityCollection.GetEntities().Count;
            // Taken before placing so the building lands on tiles that are free now; false keeps
            // it a few columns away from the road.
            Point tile = FreeSpot(false);

            PlaceFromCard("OverviewHUDView/buildingsButton", "DepotsAndBuildingsHUDView/rcitButton", ResidentialCard, tile);

            Assert.Equal(entities + 1, City.Instance.EntityCollection.GetEntities().Count);
            Assert.Equal(ResidentialCard, CityUtils.GetEntityAtPos(tile).StaticData.uid);
            Assert.Equal(coins - GameDatabase.Instance.GetCardByUid(ResidentialCard).PlacingCost, Player.Wallet.GetCoinBalance());
            Assert.Equal(copies - 1, Copies(ResidentialCard));
            Assert.False(ViewManager.Instance.IsActiveView(View.CardDetailsView));
            Assert.True(GameFixture.IsInOverview());

            // The depot goes through the same steps but is cancelled at the info panel, so
            // afterwards no depot is selected for line editing.
            PlaceFromCard("OverviewHUDView/depotsAndBuildingsButton", "DepotsAndBuildingsHUDView/goodsButton", BusDepotCard, FreeSpot(true), "InfoPanelView/cancel/cancelButton");
            Assert.Null(TransportLineEditor.Instance.SelectedDepot);
        }

        [Fact]
        public void ANewDepotGetsItsLineDrawnAlongTheRoad()
        {
            Depot depot = PlaceDepot();
            Assert.Equal(InputModeId.TransportLine, InputModeManager.CurrentMode.ID);

            DrawLine();

            // The line covers x = 6 from y = 88 to 104 inclusive: 104 - 88 + 1 = 17 tiles.
            Assert.Equal(17, depot.TransportLine.GetCityTiles().Count);
            // Confirming the line also writes it into the world save, which SavedDepot reads back.
            Assert.NotEmpty(SavedDepot(depot)["transportLine"]["Segments"]);
            Assert.True(ViewManager.Instance.IsActiveView(View.VehiclesHUDView));
            LeaveToOverview();
        }

        [Fact]
        public void VehiclesAssignedToADepotTakeTheirCardsAndCoins()
        {
            Depot depot = PlaceDepot();
            DrawLine();
            // Prepare guarantees at least one bus card; this adds one more so that both clicks
            // below can each assign a bus.
            CardInventoryManager.Instance.AddCard(GameDatabase.Instance.GetCardByUid(BusCard), 1);
            int coins = Player.Wallet.GetCoinBalance();
            int copies = Copies(BusCard);
            int cost = GameDatabase.Instance.GetCardByUid(BusCard).PlacingCost;

            // This first click adds a bus in the vehicle view that DrawLine left open; AssignBus
            // clicks the card again and confirms, which leaves two buses.
            ClickCard(BusCard);
            AssignBus();

            Assert.Equal(new[] { BusCard, BusCard }, depot.TransportVehicleDatas.Select(vehicle => vehicle.uid));
            Assert.Equal(coins - 2 * cost, Player.Wallet.GetCoinBalance());
            Assert.Equal(copies - 2, Copies(BusCard));
            Assert.Equal(InputModeId.Overview, InputModeManager.CurrentMode.ID);
            Assert.True(ViewManager.Instance.IsActiveView(View.DepotInfoPanelView));

            // Dragging the second slot off removes one bus, and the asserts below show its coins
            // and its card copy coming back.
            Assert.True(GameHost.Click("DepotInfoPanelView/vehicle/vehicleButton"), GameHost.Screen());
            Assert.True(GameHost.DragOff("TransportVehicleConfigView/slots/slot1"), GameHost.Screen());
            Assert.True(GameHost.Click("TransportVehicleConfigView/confirmButton"), GameHost.Screen());
            GameHost.RunFrames(5);
            Assert.Equal(new[] { BusCard }, depot.TransportVehicleDatas.Select(vehicle => vehicle.uid));
            Assert.Equal(coins - cost, Player.Wallet.GetCoinBalance());
            Assert.Equal(copies - 1, Copies(BusCard));
            // With one bus left, the line's maximum capacity equals that bus's capacity.
            Assert.Equal(depot.TransportVehicleDatas[0].Capacity, depot.TransportLine.MaxCapacity);
            LeaveToOverview();
        }

        [Fact]
        public void TheTicketPriceSetInTheDepotPanelDrivesItsRevenue()
        {
            Depot depot = PlaceDepot();
            DrawLine();
            AssignBus();
            // Sixty frames let the bus run so that revenue is above zero and the price ratio below
            // has a non-zero base.
            GameHost.RunFrames(60);
            int price = depot.GetCurrentTicketPrice();
            float revenue = depot.SaveData.CurrentRevenue;
            Assert.True(revenue > 0f);

            Assert.True(GameHost.Click("DepotInfoPanelView/price/priceButton"), GameHost.Screen());
            Assert.True(GameHost.Click("DepotInfoPanelView/pricePanel/plusButton"), GameHost.Screen());

            Assert.Equal(price + 1, depot.GetCurrentTicketPrice());
            // Revenue scales with the price: at price 2 and revenue 10, one step up gives 10 * 3 /
            // 2 = 15, compared to 3 decimal places.
            Assert.Equal(revenue * (price + 1) / price, depot.SaveData.CurrentRevenue, 3);
            LeaveToOverview();
        }

        /// <summary>A bus depot placed from its card in the goods tab right against the starting road; the game then waits for its line.</summary>
        private Depot PlaceDepot()
        {
            // The bus card is readied too, so a test can assign a bus right after drawing the
            // line.
            Prepare(BusDepotCard, BusCard);
            Point tile = FreeSpot(true);
            PlaceFromCard("OverviewHUDView/depotsAndBuildingsButton", "DepotsAndBuildingsHUDView/goodsButton", BusDepotCard, tile);
            // Looks the depot up by its own tile; the cast throws if anything other than a depot
            // stands there.
            return (Depot)CityUtils.GetEntityAtPos(tile);
        }

        /// <summary>Draws the line along the whole starting road, x = 6 from y = 88 to 104, and confirms it.</summary>
        private static void DrawLine()
        {
            // Thirty frames let the line editor that placing opened settle before the drag.
            GameHost.RunFrames(30);
            // Both ends are touched at size 1, so the drag runs from the first road tile to the
            // last.
            GameHost.Drag(TileOnScreen(new Point(6, 88), 1), TileOnScreen(new Point(6, 104), 1), 40);
            Assert.True(GameHost.Click("InfoPanelView/confirm/confirmButton"), GameHost.Screen());
            GameHost.RunFrames(5);
        }

        /// <summary>Picks the bus card in the vehicle view that the new line opened, and confirms.</summary>
        private static void AssignBus()
        {
            // Holds only right after DrawLine, which leaves the vehicle view open.
            Assert.True(ViewManager.Instance.IsActiveView(View.VehiclesHUDView));
            ClickCard(BusCard);
            Assert.True(GameHost.Click("TransportVehicleConfigView/confirmButton"), GameHost.Screen());
            GameHost.RunFrames(5);
        }

        /// <summary>Starts from Overview with the tutorial behind the player and one copy of each card at hand.</summary>
        private void Prepare(params int[] cards)
        {
            LeaveToOverview();
            // As the boot test shows, a running tutorial can lock HUD buttons that these tests
            // press.
            if (!TutorialManager.Instance.IsTutorialCompleted)
            {
                TutorialManager.Instance.TutorialSaveComponent.SaveTutorialCompleted();
            }
            // Only missing cards are added; a card already owned is not topped up.
            foreach (int uid in cards.Where(uid => !CardInventoryManager.Instance.IsCardAvailable(uid)))
            {
                CardInventoryManager.Instance.AddCard(GameDatabase.Instance.GetCardByUid(uid), 1);
            }
            // Adds 500 only when the balance is below 500, so 320 becomes 820, while a balance of
            // 500 or more is left alone.
            if (Player.Wallet.GetCoinBalance() < 500)
            {
                Player.Wallet.AddCoins(500, false);
            }
            GameHost.RunFrames(5);
        }

        /// <summary>Back to Overview with nothing selected, as a tap on empty ground leaves it.</summary>
        private void LeaveToOverview()
        {
            game.ReturnToOverview();
            Point free = FreeSpot(false);
            // Taps every second row of a free column, from its first free row up to 103, and stops
            // as soon as nothing is selected; a drag whose start and end are the same point acts
            // as a tap.
            for (int y = free.y; City.Instance.SelectionManager.SelectedEntity != null && y <= 103; y += 2)
            {
                Vector2 ground = TileOnScreen(new Point(free.x, y), 1);
                GameHost.Drag(ground, ground, 1);
            }
        }

        /// <summary>Opens the card list, shows the card's details, builds it, drags it onto the tile and confirms, or presses the given info panel button.</summary>
        private void PlaceFromCard(string hudButton, string tab, int uid, Point tile, string infoPanelButton = "InfoPanelView/confirm/confirmButton")
        {
            Assert.True(GameHost.Click(hudButton));
            GameHost.RunFrames(5);
            // A null tab skips the tab click.
            if (tab != null)
            {
                Assert.True(GameHost.Click(tab));
                GameHost.RunFrames(5);
            }
            ClickCard(uid);
            Assert.True(GameHost.Click("CardDetailsView/buildParent/buildButton"), GameHost.Screen());
            // Drags from the screen centre to the drop point for a 2x2 building on the tile.
            GameHost.Drag(new Vector2(Screen.width / 2f, Screen.height / 2f), TileOnScreen(tile, 2), 10);
            // Before any button is pressed, the placement info panel must offer exactly cancel,
            // confirm and rotate, in the order the screen dump lists them.
            Assert.Equal(new[] { "(InfoPanelView/cancel/cancelButton)", "(InfoPanelView/confirm/confirmButton)", "(InfoPanelView/rotate/rotateButton)" },
                GameHost.Screen().Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("(InfoPanelView/")));
            Assert.True(GameHost.Click(infoPanelButton), GameHost.Screen());
            GameHost.RunFrames(5);
        }

        private static int Copies(int uid)
        {
            // Counts the copies still free to place: placing takes one, and removing a vehicle
            // gives one back.
            return CardInventoryManager.Instance.GetOwnedCardById(uid).AmountAvailable;
        }

        internal static void ClickCard(int uid)
        {
            // Picks the first active card button with the uid and invokes its click handler
            // directly; First throws if no such card is on screen.
            CardButton card = Object.FindObjectsOfType<CardButton>().First(c => c.gameObject.activeInHierarchy && c.CardData != null && c.CardData.uid == uid);
            card.GetComponent<Button>().onClick.Invoke();
            GameHost.RunFrames(2);
        }

        /// <summary>A free 2x2 spot right against the starting road (x = 6, y = 88 to 104), or a little away from it.</summary>
        private static Point FreeSpot(bool besideRoad)
        {
            // Beside the road, x = 7 puts the spot's left column against the road at x = 6, and x
            // = 4 puts its right column, x = 5, against it; otherwise columns 10, 12 and 14 stay
            // clear of the road.
            foreach (int x in besideRoad ? new[] { 7, 4 } : new[] { 10, 12, 14 })
            {
                // y stops at 103 so that the spot's upper row, y + 1, stays within the road's last
                // tile, 104.
                for (int y = 88; y <= 103; y++)
                {
                    // i from 0 to 3 walks the 2x2 block, with i % 2 as the x offset and i / 2 as
                    // the y offset: (x, y), (x+1, y), (x, y+1), (x+1, y+1).
                    if (Enumerable.Range(0, 4).All(i => IsFree(City.Instance.TileCollection[x + i % 2, y + i / 2])))
                    {
                        return new Point(x, y);
                    }
                }
            }
            // Fails the test rather than placing on taken ground.
            throw new Xunit.Sdk.XunitException("no free spot");
        }

        private static bool IsFree(CityTile tile)
        {
            // A tile counts as free only if it exists, is valid, carries no infrastructure and
            // holds no entity.
            return tile != null && tile.IsValid && !tile.HasInfrastructure && City.Instance.EntityCollection.GetEntityOnTile(tile) == null;
        }

        /// <summary>The depot as the game last saved it.</summary>
        internal static JToken SavedDepot(Depot depot)
        {
            // Parses the world save's DepotSaveData array and picks the one entry with this
            // depot's instance id; Single throws if there is none or more than one.
            return JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveFolder", "World-Entities.gd")))["DepotSaveData"]
                .Single(entry => (int)entry["entityInstanceID"] == depot.SaveData.entityInstanceID);
        }

        /// <summary>Where the finger goes to drop a building of that size onto the tile, or, for size 1, to touch the tile.</summary>
        internal static Vector2 TileOnScreen(Point tile, int size = 1)
        {
            // For size 1 the point is shifted by 5 world units on x and z from the grid point;
            // larger sizes use the grid point of the whole block as it is.
            return UnityEngine.Camera.main.WorldToScreenPoint(CityUtils.GridToWorld(tile, size, size) + (size == 1 ? new Vector3(5f, 0f, 5f) : Vector3.zero));
        }
    }
}
