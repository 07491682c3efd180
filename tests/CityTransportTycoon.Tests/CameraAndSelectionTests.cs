/*
 * Drives the running game with simulated touches to check camera panning, zooming and turning,
 * tapping built entities to open their info panels, and the heatmap mode. Each test first returns
 * the shared GameFixture to the overview. It then acts through GameHost gestures and frame runs,
 * and reads the result from the city, the view manager, the main camera and GameHost's text dump
 * of the screen. Pan and rotation are read from the camera's parent transform, and zoom from the
 * camera's local z. The first two tests note the camera's start and put it back with Restore at
 * the end, because every test in the "Game" collection shares the same game.
 */
using System.Linq;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using UnityEngine;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>Camera navigation, selecting and inspecting what is built, the heatmap mode.</summary>
    [Collection("Game")]
    public class CameraAndSelectionTests
    {
        private static readonly Vector2 Centre = new Vector2(540f, 960f);

        private readonly GameFixture game;

        public CameraAndSelectionTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The tests read panning as this parent's position, pitch as its Euler x and yaw as its
        /// Euler y.
        /// </summary>
        private static Transform CameraTarget => Camera.main.transform.parent;

        /// <summary>
        /// The camera sits on the target's local negative z, so the negated local z is its distance
        /// from the target.
        /// </summary>
        private static float ZoomDistance => -Camera.main.transform.localPosition.z;

        [Fact]
        public void DragPansAndPinchZoomsTheCameraWithinTheCityAndTheZoomLimits()
        {
            // The fixture is shared, so each test starts from the overview HUD whatever the
            // previous test left open.
            game.ReturnToOverview();
            Vector3 start = CameraTarget.position;
            float startZoom = ZoomDistance;
            float startPitch = CameraTarget.rotation.eulerAngles.x;

            // A 600 px drag from right to left, in 20 steps, must move the target more than 10
            // units along +x once 60 frames have let it settle.
            GameHost.Drag(Centre + new Vector2(300f, 0f), Centre - new Vector2(300f, 0f), 20);
            GameHost.RunFrames(60);
            Assert.True(CameraTarget.position.x > start.x + 10f, "a drag to the left moves the view east: " + start + " -> " + CameraTarget.position);

            // Twenty 1000 px drags to the right push the view west until it clamps; the target
            // must then sit at -CitySize * 5 in world x, compared to one decimal place.
            for (int i = 0; i < 20; i++)
            {
                GameHost.Drag(Centre - new Vector2(500f, 0f), Centre + new Vector2(500f, 0f), 10);
            }
            GameHost.RunFrames(60);
            Assert.Equal(-CityManager.CitySettings.CitySize * 5f, CameraTarget.position.x, 1);

            float zoomIn = CityCamera.CameraSettings.DefaultConstraints.zoomIn;
            // Ten pinches drive the zoom into its limit, so the distance must settle at the
            // default constraints' zoomIn value rather than keep shrinking.
            for (int i = 0; i < 10; i++)
            {
                GameHost.Pinch(Centre, 200f, 900f, 20);
            }
            GameHost.RunFrames(30);
            Assert.Equal(zoomIn, ZoomDistance, 1);

            // The first call turns the finger pair from a horizontal line to a vertical one, a
            // quarter turn that must change yaw (precision 0 compares whole degrees); the second
            // call turns it back.
            float yaw = CameraTarget.rotation.eulerAngles.y;
            Vector2 across = new Vector2(200f, 0f);
            Vector2 along = new Vector2(0f, 200f);
            GameHost.TwoFingers(Centre - across, Centre + across, Centre - along, Centre + along, 10);
            Assert.NotEqual(yaw, CameraTarget.rotation.eulerAngles.y, 0);
            GameHost.TwoFingers(Centre - along, Centre + along, Centre - across, Centre + across, 10);
            float pitch = CameraTarget.rotation.eulerAngles.x;
            // Both fingers keep their 400 px spacing and slide 400 px together in y, with no twist
            // or spread, so only pitch may change.
            GameHost.TwoFingers(Centre - across, Centre + across, Centre - across - 2f * along, Centre + across - 2f * along, 10);
            Assert.NotEqual(pitch, CameraTarget.rotation.eulerAngles.x, 0);

            // Restore runs only if every assert above passes; a failure leaves the camera where it
            // stopped for the next test.
            Restore(start, startPitch, startZoom);
        }

        [Fact]
        public void TappingABuildingParkOrDepotOpensItsInfoPanelAndTappingTheGroundClosesIt()
        {
            game.ReturnToOverview();
            City city = City.Instance;
            // First throws unless the city already holds at least one RCITBuilding and one Park.
            RCITBuilding house = city.EntityCollection.GetEntities().OfType<RCITBuilding>().First();
            Park park = city.EntityCollection.GetEntities().OfType<Park>().First();
            Vector3 start = CameraTarget.position;
            float startZoom = ZoomDistance;
            float startPitch = CameraTarget.rotation.eulerAngles.x;

            Tap(house);
            Assert.Same(house, city.SelectionManager.SelectedEntity);
            // Selecting an RCITBuilding also selects the sector that contains it, whereas the park
            // below leaves no sector selected.
            Assert.Contains(house, city.SectorManager.SelectedSector.Buildings);
            Assert.True(ViewManager.Instance.IsActiveView(View.RCITInfoPanelView));
            Assert.Contains("hudTitle: " + house.SaveData.NumberedName, GameHost.Screen());

            Tap(park);
            Assert.Same(park, city.SelectionManager.SelectedEntity);
            Assert.Null(city.SectorManager.SelectedSector);
            Assert.True(ViewManager.Instance.IsActiveView(View.InfopanelView));
            Assert.Contains("hudTitle: " + park.SaveData.NumberedName, GameHost.Screen());

            // The depot is not looked up among the city's entities: one is created from its data
            // record and added, so that it can be tapped.
            Depot depot = (Depot)CityUtils.CreateEntity(GameDatabase.Instance.GetEntityDataByUID<DepotData>(1101), new Point(12, 100));
            city.EntityCollection.AddNewEntity(depot);
            Tap(depot);
            Assert.Same(depot, city.SelectionManager.SelectedEntity);
            Assert.True(ViewManager.Instance.IsActiveView(View.DepotInfoPanelView));
            Assert.Contains("hudTitle: " + depot.SaveData.NumberedName, GameHost.Screen());

            // A point 50 world units past the park along z serves as bare ground; tapping it must
            // clear the selection and close the info panel.
            Tap(park.transform.position + new Vector3(0f, 0f, 50f));
            // The depot is removed before the asserts, so the shared city loses it even if one of
            // them fails.
            city.EntityCollection.RemoveEntity(depot);
            Assert.Null(city.SelectionManager.SelectedEntity);
            Assert.True(GameFixture.IsInOverview());
            Assert.False(ViewManager.Instance.IsActiveView(View.InfopanelView));

            Restore(start, startPitch, startZoom);
        }

        [Fact]
        public void TheHeatmapButtonShowsTheCityFromAboveUntilTheHeatmapIsClosed()
        {
            game.ReturnToOverview();

            Assert.True(GameHost.Click("OverviewHUDView/heatmapButton"), GameHost.Screen());
            GameHost.RunFrames(30);
            Assert.True(ViewManager.Instance.IsActiveView(View.HeatmapHUDView));
            Assert.False(ViewManager.Instance.IsActiveView(View.OverviewHUDView));
            // Assert.Equal compares through Vector3.Equals, which is exact per component, not
            // through the tolerant ==, so the angles must come out as exactly 90, 0 and 0.
            Assert.True(Camera.main.orthographic);
            Assert.Equal(new Vector3(90f, 0f, 0f), CameraTarget.rotation.eulerAngles);

            Assert.True(GameHost.Click("HeatmapHUDView/sectorButton"));
            // The sector button only opens a dialog with this message, and the dialog's accept
            // button must close it.
            Assert.Contains("Feature not implemented!", GameHost.Screen());
            Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
            Assert.False(ViewManager.Instance.IsActiveView(View.GameDialog));

            Assert.True(GameHost.Click("HeatmapHUDView/closeButton"));
            GameHost.RunFrames(30);
            Assert.True(GameFixture.IsInOverview());
            Assert.False(ViewManager.Instance.IsActiveView(View.HeatmapHUDView));
            Assert.False(Camera.main.orthographic);
        }

        /// <summary>Looks at the entity from high enough that no building in front hides it, then taps it where the screen shows it.</summary>
        private static void Tap(CityEntity entity)
        {
            // The arguments are a pitch of 70 and a zoom distance of 200, in the order Restore
            // passes them; 60 frames let the camera settle before the screen is read.
            CityManager.CityCamera.CenterCameraOnObject(entity.gameObject, 70f, 200f);
            GameHost.RunFrames(60);
            string shown = "  " + entity.SaveData.NumberedName + " at ";
            // The screen dump lists each shown entity as two spaces, its numbered name, " at ",
            // then its x and y on screen; Single throws unless exactly one line matches, and a
            // drag of zero length at that point serves as the tap.
            float[] point = GameHost.Screen().Split(System.Environment.NewLine).Single(line => line.StartsWith(shown))
                .Substring(shown.Length).Split(' ').Select(float.Parse).ToArray();
            GameHost.Drag(new Vector2(point[0], point[1]), new Vector2(point[0], point[1]), 1);
        }

        private static void Tap(Vector3 worldPosition)
        {
            // Converting to Vector2 drops the depth that WorldToScreenPoint returns in z.
            Vector2 point = Camera.main.WorldToScreenPoint(worldPosition);
            GameHost.Drag(point, point, 1);
        }

        private static void Restore(Vector3 target, float pitch, float zoom)
        {
            // CenterCameraOnObject takes a GameObject, so a throwaway object marks the spot; it is
            // destroyed only after 60 frames have let the camera reach it.
            GameObject spot = new GameObject("CameraSpot");
            spot.transform.position = target;
            CityManager.CityCamera.CenterCameraOnObject(spot, pitch, zoom);
            GameHost.RunFrames(60);
            Object.Destroy(spot);
        }
    }
}
