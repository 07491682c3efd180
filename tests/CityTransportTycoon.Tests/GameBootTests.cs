using System;
using System.Diagnostics;
using System.IO;
using CityTransportTycoon.Example;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>J1: the game starts from GameInit, reaches Overview with the city, and starts again from the saved city.</summary>
    [Collection("Game")]
    public class GameBootTests
    {
        private readonly GameFixture game;

        public GameBootTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void GameBootsToOverviewWithTheHudAndTheWallet()
        {
            Assert.True(game.ReachedOverview);
            string screen = GameHost.Screen();
            Assert.Contains("[CityStatsHUDView]", screen);
            Assert.Contains("coinTotalValue: " + Player.Wallet.GetCoinBalance(), screen);
            Assert.Contains("(OverviewHUDView/infrastructureButton)", screen);
            Assert.DoesNotContain("[InterstitialLoadingView]", screen);
        }

        [Fact]
        public void TheProgramQuitsAndStartsAgainFromTheSavedCity()
        {
            string data = TestSettings.NewDataFolder();
            string first = RunProgram(data, "click MessageOfTheDayView/okButton", "wait 30", "click OverviewHUDView/storeButton");
            Assert.Contains("[OverviewHUDView]", first);
            Assert.Contains("nothing to click at OverviewHUDView/storeButton", first); // the tutorial has begun and locks the store
            Assert.True(File.Exists(Path.Combine(data, "SaveFolder", "World-Entities.gd")));

            string second = RunProgram(data);
            Assert.Contains("[OverviewHUDView]", second);
            Assert.Contains("coinTotalValue: 1000", second);
        }

        private static string RunProgram(string dataFolder, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GameHost).Assembly.Location + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["CTT_PERSISTENT_DATA_PATH"] = dataFolder;
            using (Process program = Process.Start(start))
            {
                foreach (string command in commands)
                {
                    program.StandardInput.WriteLine(command);
                }
                program.StandardInput.WriteLine("screen");
                program.StandardInput.WriteLine("quit");
                string output = program.StandardOutput.ReadToEnd();
                Assert.True(program.WaitForExit(TimeSpan.FromMinutes(5)));
                return output;
            }
        }
    }
}
