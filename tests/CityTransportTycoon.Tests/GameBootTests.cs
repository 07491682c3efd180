/*
 * Each test drives the whole game and checks what it shows. The first test checks the shared
 * running game right after it boots. The second test starts the game as a separate `dotnet`
 * process three times over one data folder, so that settings and saves carry from one run to the
 * next. It then hides the server account and counts the refused logins. `RunProgram` sends console
 * commands to the program and returns everything it printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CityTransportTycoon.Example;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The game starts from GameInit, reaches Overview with the city, starts again from the saved city and reloads.</summary>
    [Collection("Game")]
    public class GameBootTests
    {
        /// <summary>
        /// The fixture is shared by every class in the "Game" collection, so this test sees a game
        /// that other tests may already have used.
        /// </summary>
        private readonly GameFixture game;

        public GameBootTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void GameBootsToOverviewWithTheHudAndTheWallet()
        {
            // The fixture records whether boot got as far as Overview. If it did not, the screen
            // checks below would fail for a reason that is harder to read.
            Assert.True(game.ReachedOverview);
            string screen = GameHost.Screen();
            Assert.Contains("[CityStatsHUDView]", screen);
            // The HUD must show exactly the balance the wallet holds at this moment, so a coin
            // change that never reaches the view is caught.
            Assert.Contains("coinTotalValue: " + Player.Wallet.GetCoinBalance(), screen);
            Assert.Contains("(OverviewHUDView/infrastructureButton)", screen);
            // If the loading view is still on screen, boot has not finished, even though the
            // Overview HUD may already exist beneath it.
            Assert.DoesNotContain("[InterstitialLoadingView]", screen);
        }

        /// <summary>The language, the message of the day's "don't show" and an unopened pack are kept too; a refused login is tried again after a pause.</summary>
        [Fact]
        public void TheProgramQuitsAndStartsAgainFromTheSavedCityAndSettings()
        {
            // A new folder for each run of this test keeps it from picking up saves or PlayFab
            // account files left by other tests or earlier runs.
            string data = TestSettings.NewDataFolder();
            // The first run ticks "don't show" on the message of the day and takes a Basic pack
            // from the design tools without opening it. It also switches the language to French.
            // It then quits, which should write the saves.
            string first = RunProgram(data, "click MessageOfTheDayView/dontShowToggle", "click MessageOfTheDayView/okButton", "wait 30",
                "click OverviewHUDView/storeButton", "click OverviewHUDView/infrastructureButton", "click InfrastructureHUDView/closeButton", "wait 60",
                "click CardOpeningView/openingStepView/skipButton", "click CardOpeningView/recapStepView/closeButton",
                "click CityStatsHUDView/settingsButton", "click SettingsView/designToolsButton", "click DesignToolsView/Tabs/Cards",
                "type DesignToolsView/Cards/getPackField 2", "click DesignToolsView/Cards/getPackButton", "click DesignToolsView/closeButton",
                "click CityStatsHUDView/settingsButton", "click SettingsView/languageButton", "click SettingsView/languagesMenu/langToggleFrench", "screen");
            Assert.Contains("[MessageOfTheDayView]", first);
            Assert.Contains("[OverviewHUDView]", first);
            Assert.Contains("nothing to click at OverviewHUDView/storeButton", first); // the tutorial has begun and locks the store
            // The world save must be on disk after the first quit, or the second run would start a
            // new city rather than load this one.
            Assert.True(File.Exists(Path.Combine(data, "SaveFolder", "World-Entities.gd")));

            string second = RunProgram(data, "click OverviewHUDView/packButton", "wait 60", "screen", "click CardOpeningView/openingStepView/skipButton",
                "click CardOpeningView/recapStepView/closeButton", "click OverviewHUDView/infrastructureButton", "screen");
            // The pack button in the second run opens that saved pack.
            Assert.Contains("packName: Basic", second); // the pack the design tools gave and nobody opened waits for the player
            Assert.Contains("[OverviewHUDView]", second);
            Assert.Contains("coinTotalValue: 1500", second);
            // "Route" is the French text for the road header, so this shows that the French choice
            // from the first run was loaded back.
            Assert.Contains("header: Route", second);
            // The "don't show" choice from the first run keeps the message of the day closed at
            // the second boot.
            Assert.DoesNotContain("[MessageOfTheDayView]", second);

            // The game reloads itself from the design tools within a single run. It must come back
            // to Overview, and no exception text may appear in its output.
            string reloaded = RunProgram(data, "click CityStatsHUDView/settingsButton", "click SettingsView/designToolsButton", "click DesignToolsView/General/reloadGame", "wait 300", "screen");
            Assert.Contains("[OverviewHUDView]", reloaded);
            Assert.DoesNotContain("Exception", reloaded);

            // `Single` throws if anything other than exactly one account file sits beside
            // Links.json, so this also checks that one device made one account.
            string account = Directory.GetFiles(Path.Combine(data, "PlayFab"), "*.json").Single(file => Path.GetFileName(file) != "Links.json");
            File.Move(account, account + ".lost"); // the server no longer has this device's account, so it refuses every login
            string refused = RunProgram(data, "wait 300");
            // Splitting on the message gives one more piece than the number of times it appears.
            // For example, three failures give four pieces, and 4 - 1 = 3. In
            // `PlayfabManager.OnLoginFailure` this message is logged only while the connection
            // check reports online, and that branch retries after a delay that doubles: 1, 2, 4
            // and so on up to 60. The bound requires at least one failure and at most ten.
            Assert.InRange(refused.Split("Something went wrong when logging into Playfab").Length - 1, 1, 10);
        }

        /// <summary>
        /// Every run begins with "screen" and ends with "quit", so the program always prints its
        /// first screen and then exits by itself.
        /// </summary>
        private static string RunProgram(string dataFolder, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GameHost).Assembly.Location + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // The game reads this variable as its persistent data path, which points every run of
            // one test at the same save and account folder.
            start.Environment["CTT_PERSISTENT_DATA_PATH"] = dataFolder;
            using (Process program = Process.Start(start))
            {
                program.StandardInput.WriteLine("screen");
                foreach (string command in commands)
                {
                    program.StandardInput.WriteLine(command);
                }
                program.StandardInput.WriteLine("quit");
                // Standard error is read in the background while standard output is read to the
                // end. If either pipe filled while the other was being read, the child process
                // could stall.
                System.Threading.Tasks.Task<string> errors = program.StandardError.ReadToEndAsync();
                string output = program.StandardOutput.ReadToEnd();
                // A program that does not exit within five minutes fails the test here instead of
                // hanging the test run.
                Assert.True(program.WaitForExit(TimeSpan.FromMinutes(5)));
                // Errors are appended after the normal output, so text searches cover both
                // streams.
                return output + errors.Result;
            }
        }
    }
}
