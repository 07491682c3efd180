using System;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The game started once through the example's scene builders and run to Overview; the job tests play on it.</summary>
    public sealed class GameFixture
    {
        public GameFixture()
        {
            GameHost.Start();
            ReachedOverview = GameHost.RunUntil(IsInOverview, 3000);
        }

        public bool ReachedOverview { get; private set; }

        public static bool IsInOverview()
        {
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
