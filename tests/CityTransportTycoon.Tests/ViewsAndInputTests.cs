/*
 * Two tests drive the running game through the shared GameFixture, and each first returns to the
 * overview. One opens a dialog through ViewManager by its id, reads the rendered screen text,
 * clicks the close button and checks the id the close event reports. The other picks an empty tile
 * near the tile under a screen point and projects it to the screen. It then drags on that spot and
 * checks that the touch position maps back to the same tile.
 */
using System;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.InputSystem;
using Evrivik.Core.Types;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using UnityEngine;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The running game's view manager opening a view by its id, and a touch turned into the city tile under it.</summary>
    [Collection("Game")]
    public class ViewsAndInputTests
    {
        /// <summary>
        /// Shared across the "Game" collection, so game state carries from test to test; hence
        /// ReturnToOverview at the start of each.
        /// </summary>
        private readonly GameFixture game;

        public ViewsAndInputTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ViewManagerOpensAViewByItsIdAndClosesIt()
        {
            game.ReturnToOverview();
            IComparable closedId = null;
            // Records the id passed to onViewClosed; it is unsubscribed right after the click so
            // later tests don't write into this closure.
            Action<IComparable> onClosed = id => closedId = id;
            ViewManager.Instance.onViewClosed += onClosed;

            ViewManager.Instance.AddView(View.GameDialog, new GameDialogData("Hello"));
            // One frame lets the dialog be built before the screen text is read.
            GameHost.RunFrames(1);
            Assert.True(ViewManager.Instance.IsActiveView(View.GameDialog));
            Assert.Contains("[GameDialogView]", GameHost.Screen());
            Assert.Contains(": Hello", GameHost.Screen());

            Assert.True(GameHost.Click("GameDialogView/CloseButton"));
            ViewManager.Instance.onViewClosed -= onClosed;

            Assert.False(ViewManager.Instance.IsActiveView(View.GameDialog));
            // closedId holds an IComparable; if no close event fired it is still null and the cast
            // to int throws instead of the assertion failing.
            Assert.Equal(View.GameDialog, (int)closedId);
            Assert.Null(GameHost.ViewCanvas.GetComponentInChildren<GameDialogView>());
        }

        [Fact]
        public void ATouchOnTheScreenFindsTheTileUnderTheFinger()
        {
            game.ReturnToOverview();
            Point centre = CityUtils.WorldToGrid(CameraUtils.ScreenToGround(new Vector2(540f, 960f)));
            // Starts two columns and three rows from the tile under that screen point.
            Point tile = new Point(centre.x + 2, centre.y + 3);
            // Steps along x until a tile holds no entity, so the touch lands on empty ground.
            while (CityUtils.GetEntityAtPos(tile) != null)
            {
                tile.x++;
            }
            // Projects a point offset by (5, 0, 5) from the tile's world position; the test
            // expects it to map back to this tile.
            Vector2 screenPoint = Camera.main.WorldToScreenPoint(CityUtils.GridToWorld(tile) + new Vector3(5f, 0f, 5f));
            // Stays (-1, -1) if onTouch never fires, which fails the comparison below.
            Point touched = new Point(-1, -1);
            bool ended = false;
            Action<Vector2> onTouch = position => touched = CityUtils.WorldToGrid(CameraUtils.ScreenToGround(position));
            Action onTouchEnd = () => ended = true;
            InputSystem.onTouch += onTouch;
            InputSystem.onTouchEnd += onTouchEnd;

            GameHost.Drag(screenPoint, screenPoint, 1);
            InputSystem.onTouch -= onTouch;
            InputSystem.onTouchEnd -= onTouchEnd;

            // Comparing the two arrays checks both coordinates in one assertion.
            Assert.Equal(new[] { tile.x, tile.y }, new[] { touched.x, touched.y });
            Assert.True(ended);
        }
    }
}
