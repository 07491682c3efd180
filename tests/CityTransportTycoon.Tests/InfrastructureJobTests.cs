/*
 * Drives the running game through its real input, meaning clicks on named view objects and pointer
 * drags between screen points, to check road drawing, road erasing, the question asked before a
 * road replaces a building, and moving, rotating and deleting a placed building. Each test first
 * returns to the overview through the shared fixture. It then picks its tiles or building from the
 * live city and reads the state it will compare against before acting. ScreenPoint and FreeArea
 * turn tiles into drag targets, and EditFromInfoPanel puts a building into move mode before its
 * panel buttons are clicked. The last test re-adds the deleted building at its start tile and
 * places its card again.
 */
using System.Linq;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Types;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using UnityEngine;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>Roads drawn and erased through the infrastructure HUD; an existing building moved, rotated and deleted.</summary>
    [Collection("Game")]
    public class InfrastructureJobTests
    {
        /// <summary>
        /// Shared fixture injected by xUnit for the "Game" collection; tests in one collection
        /// never run in parallel, so each test has the single running game to itself.
        /// </summary>
        private readonly GameFixture game;

        public InfrastructureJobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ARoadDrawnThroughTheHudConnectsItsTilesAndTheEraserRemovesIt()
        {
            // Starts from the overview so that the HUD button path below resolves.
            game.ReturnToOverview();
            Assert.True(GameHost.Click("OverviewHUDView/infrastructureButton"));
            // The button must switch the active view to the infrastructure HUD, or the drag below
            // would not draw roads.
            Assert.True(ViewManager.Instance.IsActiveView(View.InfrastructureHUDView));
            GameHost.RunFrames(30);
            CityTileCollection tiles = City.Instance.TileCollection;
            // FreeArea(5, 3) is three rows of five tiles from a south-west corner (x, y); indices
            // 6, 7 and 8 are (x+1, y+1), (x+2, y+1) and (x+3, y+1), a row in the middle of the
            // area with free tiles on every side.
            CityTile[] row = FreeArea(5, 3).Skip(6).Take(3).ToArray();
            // Read before drawing, so the count check below measures only the three tiles just
            // drawn, none of which held infrastructure.
            int roadsBefore = tiles.GetInfrastructureCount(InfrastructureCompositeType.Road2Lane);

            // One drag in 20 steps from the first tile to the last; the road tool must cover the
            // middle tile too.
            GameHost.Drag(ScreenPoint(row[0]), ScreenPoint(row[2]), 20);

            Assert.All(row, tile => Assert.Equal(InfrastructureCompositeType.Road2Lane, tile.InfrastructureCompositeType));
            // Connections are checked pair by pair along the row, because a road type on each tile
            // alone does not prove the tiles join.
            Assert.True(row[0].IsConnectedToNeighbour(row[1]) && row[1].IsConnectedToNeighbour(row[2]));
            Assert.Equal(roadsBefore + 3, tiles.GetInfrastructureCount(InfrastructureCompositeType.Road2Lane));

            // The eraser is switched on, and the same drag then removes the same three tiles.
            Assert.True(GameHost.Click("InfrastructureHUDView/eraseButton"));
            GameHost.Drag(ScreenPoint(row[0]), ScreenPoint(row[2]), 20);

            Assert.All(row, tile => Assert.False(tile.HasInfrastructure));
            Assert.True(GameHost.Click("InfrastructureHUDView/closeButton"));
            Assert.True(GameFixture.IsInOverview());
        }

        /// <summary>Drawing over an RCIT building asks before removing it; answering no reverts the road.</summary>
        [Fact]
        public void ARoadOverABuildingAsksFirstAndCancellingKeepsTheBuilding()
        {
            game.ReturnToOverview();
            City city = City.Instance;
            // First fails with an exception if the city holds no industrial RCIT building.
            RCITBuilding building = city.EntityCollection.GetEntities().OfType<RCITBuilding>().First(b => b.StaticData.BuildingType == BuildingTypeEnum.Industrial);
            CityTile under = building.CityTiles[0];
            CityTile beside = under.GetNeighbour(DirectionType.West);
            // Recorded because the west neighbour may already carry road, and after cancelling it
            // must keep exactly what it had.
            InfrastructureCompositeType besideType = beside.InfrastructureCompositeType;
            CityManager.CityCamera.CenterCameraOnObject(building.gameObject);
            // The camera is centred on the building and 60 frames are run before the screen points
            // are taken, so the points are computed from the settled view.
            GameHost.RunFrames(60);
            Assert.True(GameHost.Click("OverviewHUDView/infrastructureButton"));
            GameHost.RunFrames(30);

            // The drag reaches the occupied tile, which opens the game dialog instead of laying
            // road there.
            GameHost.Drag(ScreenPoint(beside), ScreenPoint(under), 10);
            Assert.True(ViewManager.Instance.IsActiveView(View.GameDialog));
            Assert.True(GameHost.Click("GameDialogView/CloseButton"));

            // The same building object still stands on its tile, and neither tile gained road from
            // the cancelled drag.
            Assert.Same(building, city.EntityCollection.GetEntityOnTile(under));
            Assert.False(under.HasInfrastructure);
            Assert.Equal(besideType, beside.InfrastructureCompositeType);
            Assert.True(GameHost.Click("InfrastructureHUDView/closeButton"));
        }

        [Fact]
        public void ABuildingIsMovedAndRotatedThroughItsInfoPanelAndDeletedForItsCardAndCoins()
        {
            game.ReturnToOverview();
            City city = City.Instance;
            Park park = city.EntityCollection.GetEntities().OfType<Park>().First();
            Point start = park.GridPos;
            // With width W+2, index W+3 is column 1 of row 1, i.e. (x+1, y+1); a W by L footprint
            // placed there keeps a free one-tile margin inside the searched area. For W = 2 the
            // area is 4 wide and index 5 is (x+1, y+1).
            CityTile target = FreeArea(park.Width + 2, park.Length + 2)[park.Width + 3];

            EditFromInfoPanel(park);
            // Drags from the park's current position to the world point IndexToWorld gives for the
            // target index with the park's footprint size, so the park lands with its grid
            // position on the target tile.
            GameHost.Drag(Camera.main.WorldToScreenPoint(park.transform.position), Camera.main.WorldToScreenPoint(CityUtils.IndexToWorld(target.CityIndex, park.Width, park.Length)), 20);
            Assert.True(GameHost.Click("InfoPanelView/rotate/rotateButton"));
            Assert.True(GameHost.Click("InfoPanelView/confirm/confirmButton"));

            // Compared as arrays so a failure shows both coordinate pairs.
            Assert.Equal(new[] { target.CityIndex.x, target.CityIndex.y }, new[] { park.GridPos.x, park.GridPos.y });
            Assert.Equal(RotationAngle.Rotated_90, park.Rotation);
            Assert.Same(park, city.EntityCollection.GetEntityOnTile(target));
            // The old start tile must be empty after the move.
            Assert.Null(city.EntityCollection.GetEntityOnTile(city.TileCollection[start.x, start.y]));

            // Balances are read between the move and the delete so that only the deletion's effect
            // is measured.
            int coins = Player.Wallet.GetCoinBalance();
            int cards = ParkCards();
            EditFromInfoPanel(park);
            Assert.True(GameHost.Click("InfoPanelView/delete/deleteButton"));

            Assert.DoesNotContain(park, city.EntityCollection.GetEntities());
            Assert.Null(city.EntityCollection.GetEntityOnTile(target));
            // Deleting refunds the card's placing cost in coins and returns one card to the
            // inventory.
            Assert.Equal(coins + park.StaticData.CardData.PlacingCost, Player.Wallet.GetCoinBalance());
            Assert.Equal(cards + 1, ParkCards());
            Assert.True(GameFixture.IsInOverview());

            // Puts the park back at its start position and spends its card again, undoing the
            // deletion for later tests on the same game.
            city.EntityCollection.AddNewEntity(CityUtils.CreateEntity(park.StaticData, start));
            CardInventoryManager.Instance.PlaceCard(park.StaticData.CardData);
        }

        /// <summary>Taps the building from above, then presses "move" on its info panel.</summary>
        private static void EditFromInfoPanel(CityEntity entity)
        {
            // Centres the camera on the entity, with the two extra arguments passed as given, then
            // waits 60 frames before projecting its position to the screen.
            CityManager.CityCamera.CenterCameraOnObject(entity.gameObject, 70f, 200f);
            GameHost.RunFrames(60);
            Vector2 centre = Camera.main.WorldToScreenPoint(entity.transform.position);
            // A drag of zero length in one step works as a tap, and the tap selects the entity and
            // opens its info panel.
            GameHost.Drag(centre, centre, 1);
            Assert.Same(entity, City.Instance.SelectionManager.SelectedEntity);
            Assert.True(GameHost.Click("InfoPanelView/move/moveButton"));
            GameHost.RunFrames(30);
        }

        private static int ParkCards()
        {
            // Count stored under key 901 in the card save data; 0 when there is no entry, so
            // counting works before the first such card exists.
            return CardInventoryManager.Instance.SaveData.Cards.TryGetValue(901, out CardSaveData card) ? card.AmountAvailable : 0;
        }

        /// <summary>The screen point over the middle of the ground that WorldToGrid maps to the tile.</summary>
        private static Vector2 ScreenPoint(CityTile tile)
        {
            return Camera.main.WorldToScreenPoint(CityUtils.IndexToWorld(tile.CityIndex) + new Vector3(5f, 0f, 5f));
        }

        /// <summary>The tiles of an empty ground area near the middle of the screen, row by row from its south-west corner.</summary>
        private static CityTile[] FreeArea(int width, int length)
        {
            CityTileCollection tiles = City.Instance.TileCollection;
            // Grid cell under the screen centre, found by projecting that point onto the ground.
            Point centre = CityUtils.WorldToGrid(CameraUtils.ScreenToGround(new Vector2(Screen.width / 2f, Screen.height / 2f)));
            // Radius 0 to 19 around the centre. Each radius scans its whole (2r+1)² square of
            // south-west corners, rows from lowest y and then x ascending, so inner corners are
            // tried again but a match in a smaller square is always found first.
            for (int radius = 0; radius < 20; radius++)
            {
                for (int y = centre.y - radius; y <= centre.y + radius; y++)
                {
                    for (int x = centre.x - radius; x <= centre.x + radius; x++)
                    {
                        // Index i maps to (x + i % width, y + i / width); with width 5, i = 7
                        // gives (x+2, y+1).
                        CityTile[] area = Enumerable.Range(0, width * length).Select(i => tiles[x + i % width, y + i / width]).ToArray();
                        // A tile counts only when the collection returned one, it is valid, it
                        // carries no infrastructure and no entity stands on it.
                        if (area.All(t => t != null && t.IsValid && !t.HasInfrastructure && City.Instance.EntityCollection.GetEntityOnTile(t) == null))
                        {
                            return area;
                        }
                    }
                }
            }
            // Null when no corner within radius 19 gives a fully free area.
            return null;
        }
    }
}
