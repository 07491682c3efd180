/*
 * Plays the design tools opened from the settings view. God mode fills the wallet and bypasses
 * locks, and a world setting is exported and then read back the way a boot reads it. The test then
 * restores the settings, balances and lock it changed. A second test feeds the performance guard
 * 61 seconds of slow frames and checks that it lowers the quality and that a newly created guard
 * keeps it lowered.
 */
using System.IO;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.PauseSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using UnityEngine;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The design tools and the performance guard.</summary>
    [Collection("Game")]
    public class DesignToolsJobTests
    {
        private readonly GameFixture game;

        public DesignToolsJobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ADesignerUsesGodModeAndExportsTheCitySettingsThatTheNextBootImports()
        {
            game.ReturnToOverview();
            ProgressionJobTests.CompleteTheTutorial();
            // The balances are kept so they can be typed back after god mode overwrites them.
            int coins = Player.Wallet.GetCoinBalance();
            int credits = Player.Wallet.GetCreditBalance();

            Assert.True(GameHost.Click("CityStatsHUDView/settingsButton"));
            Assert.True(GameHost.Click("SettingsView/designToolsButton"));
            Assert.True(ViewManager.Instance.IsActiveView(View.DesignToolsView));
            // Opening the design tools pauses the game, and closing them at the end resumes it.
            Assert.True(PauseSystem.IsPaused);

            Assert.True(GameHost.Click("DesignToolsView/General/godMode"));
            Assert.Equal(999999999, Player.Wallet.GetCoinBalance());
            Assert.Equal(99999, Player.Wallet.GetCreditBalance());
            Assert.True(ContentAvailabilityManager.Instance.DebugBypassLock);

            Assert.True(GameHost.Click("DesignToolsView/Tabs/Stats"));
            Assert.Equal(30f, CityManager.DebugCityStats.FPS);
            Assert.True(GameHost.Click("DesignToolsView/Tabs/World"));
            // Typing 3.5 here sets the value that the export below writes into its file.
            Assert.True(GameHost.Type("World/buildingMoveHeight", "3.5"));
            Assert.True(GameHost.Click("DesignToolsView/exportButton"));
            Assert.True(ViewManager.Instance.IsActiveView(View.DesignToolsExportDialog));
            string export = Path.Combine(Application.persistentDataPath, "SaveFolder", "DesignExport-CitySettingsData.gd");
            Assert.Contains("\"BuildingMoveHeight\":3.5", File.ReadAllText(export));
            Assert.True(GameHost.Click("DesignToolsExportDialog/sendButton"));
            // Changing the live value to 2 first shows that the 3.5 read back comes from the sent
            // export and not from memory.
            Assert.True(GameHost.Type("World/buildingMoveHeight", "2"));
            DesignSettings.LoadSettings(); // what the next boot does
            Assert.Equal(3.5f, CityManager.CitySettings.BuildingMoveHeight);

            // The export is sent again with 2 so that later loads don't import 3.5; the balances
            // and the lock are restored after it.
            Assert.True(GameHost.Type("World/buildingMoveHeight", "2"));
            Assert.True(GameHost.Click("DesignToolsView/exportButton"));
            Assert.True(GameHost.Click("DesignToolsExportDialog/sendButton"));
            Assert.True(GameHost.Click("DesignToolsView/Tabs/General"));
            Assert.True(GameHost.Type("General/coinValue", coins.ToString()));
            Assert.True(GameHost.Type("General/creditValue", credits.ToString()));
            // Turns off the lock bypass that god mode turned on.
            Assert.True(GameHost.Click("DesignToolsView/General/bypassLock"));
            Assert.True(GameHost.Click("DesignToolsView/closeButton"));
            Assert.False(PauseSystem.IsPaused);
            Assert.Equal(coins, Player.Wallet.GetCoinBalance());
            // The trailing newline ends the match, so a balance of 1500 cannot match a HUD showing
            // 15000; the HUD gets up to 300 frames to catch up.
            Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains("coinTotalValue: " + coins + System.Environment.NewLine), 300));
            Assert.False(ContentAvailabilityManager.Instance.DebugBypassLock);
        }

        [Fact]
        public void ThePerformanceGuardLowersTheQualityForGoodWhenTheGameRunsSlowly()
        {
            game.ReturnToOverview();
            GraphicsSettings.ForceStopQualityChanges(true); // as at a fresh start of the app, before any guard has judged the device
            FPSGuard.InstantiateAndCreate();
            Assert.Equal(QualitySetting.Normal, GraphicsSettings.currentQualitySetting);

            // 610 frames of 0.1 s each make 61 seconds at 10 frames per second.
            for (int frame = 0; frame < 610; frame++)
            {
                Engine.RunFrame(0.1f);
            }

            Assert.Equal(QualitySetting.Low, GraphicsSettings.currentQualitySetting);
            Assert.Equal(1, QualitySettings.maximumLODLevel);
            // A newly created guard leaves the lowered level in place.
            FPSGuard.InstantiateAndCreate();
            Assert.Equal(1, QualitySettings.maximumLODLevel);
        }
    }
}
