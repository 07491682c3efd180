using System;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The game started once through the example's scene builders and run to Overview; the job tests play on it.</summary>
    public sealed class GameFixture
    {
        /// <summary>
        /// xUnit builds this once for the "Game" collection, and its test classes share the running
        /// game.
        /// </summary>
        public GameFixture()
        {
            GameHost.Start();
            // Waits at most 3000 frames. Failure is kept in ReachedOverview for the tests to
            // assert, not thrown.
            ReachedOverview = GameHost.RunUntil(IsInOverview, 3000);
        }

        public bool ReachedOverview { get; private set; }

        /// <summary>Puts the game back into Overview, as leaving any mode does, so that each test starts from there.</summary>
        public void ReturnToOverview()
        {
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
            GameHost.RunFrames(10);
        }

        public static bool IsInOverview()
        {
            // Overview only counts once the interstitial loading view has gone.
            return CityManager.GameLoadedAndInitialized
                && ViewManager.Instance.IsActiveView(View.OverviewHUDView)
                && !ViewManager.Instance.IsActiveView(View.InterstitialLoadingView);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
