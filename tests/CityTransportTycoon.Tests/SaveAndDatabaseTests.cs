/*
 * Tests against the shared running game that check the game database and the save files. The first
 * test checks that the database is cached on disk and loaded into GameDatabase. The second checks
 * that the infrastructure save is written again within thirty-one seconds. The third checks which
 * source a reset loads the city from: the service copy first, the local copy once the service
 * copies are deleted, and a new game once the design tools delete the local saves. ResetGame
 * brackets GameManager.ResetGame with an observer on SaveEvent, so each reset returns the load
 * steps in the order they were dispatched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core;
using Evrivik.Core.Database;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The running game's database and saves: save, autosave and reset.</summary>
    [Collection("Game")]
    public class SaveAndDatabaseTests
    {
        /// <summary>
        /// Shared by every class in the "Game" collection, which xUnit runs one at a time, so each
        /// test starts with ReturnToOverview.
        /// </summary>
        private readonly GameFixture game;

        public SaveAndDatabaseTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheDefaultDatabaseIsCachedAndLoadedIntoGameDatabase()
        {
            game.ReturnToOverview();
            // The loader's cached copy of the player level table under DATABASE_PATH.
            Assert.True(File.Exists(Path.Combine(DatabaseLoader.DATABASE_PATH, "PlayerLevel.json")));

            GameDatabase database = BaseSingleton<GameDatabase>.Instance;
            Assert.NotEmpty(database.PlayerLevelData);
            Assert.NotEmpty(database.InfrastructureDatabase);
            Assert.NotEmpty(database.DecorationVehicleDatabase);
            // A loaded city size of zero or less would mean the settings table was not read.
            Assert.True(database.CitySettingsData.CitySize > 0);
        }

        [Fact]
        public void TheCityIsAutosavedEveryThirtySeconds()
        {
            game.ReturnToOverview();
            string infrastructureSave = Path.Combine(SaveSystem.SavePath, "World-Infrastructure.gd");
            // Deleting the file first means the wait below only succeeds once a new save writes
            // it; File.Delete does not throw when the file is already gone.
            File.Delete(infrastructureSave);

            // Thirty-one seconds expressed as frames, one second past the autosave interval; for
            // example, a FrameTime of 0.1 s gives 310 frames.
            Assert.True(GameHost.RunUntil(() => File.Exists(infrastructureSave), (int)(31f / GameHost.FrameTime)));
        }

        /// <summary>
        /// A change to the city comes back after a reset from the service copy, then (without it) from the local copy;
        /// deleting the saves in the design tools brings the new game back.
        /// </summary>
        [Fact]
        public void TheCityComesBackFromTheServiceCopyThenTheLocalCopyAndDeletingTheSavesStartsANewGame()
        {
            game.ReturnToOverview();
            // The first park's tile is kept because a new game places a park there again, as the
            // last assertion expects.
            Park park = City.Instance.EntityCollection.GetEntities().OfType<Park>().First();
            Point parkTile = park.GridPos;
            City.Instance.EntityCollection.RemoveEntity(park);

            // A single step means the service load succeeded and no fallback ran; the park stays
            // gone because the saved state already lacks it.
            Assert.Equal(new[] { "ServiceLoadComplete=True" }, ResetGame());
            Assert.False(HasParkAt(parkTile));

            // Deletes the service copy of each file found in the local save folder, with no
            // callbacks, so the next reset must fall back to the local files.
            PlayfabManager.Instance.DeleteSaveFiles(Directory.GetFiles(SaveSystem.SavePath).Select(Path.GetFileName).ToList(), null, null);
            Assert.Equal(new[] { "ServiceLoadComplete=False", "LocalLoadComplete=True" }, ResetGame());
            Assert.False(HasParkAt(parkTile));

            ProgressionJobTests.CompleteTheTutorial();
            Assert.True(GameHost.Click("CityStatsHUDView/settingsButton"));
            Assert.True(GameHost.Click("SettingsView/designToolsButton"));
            Assert.True(GameHost.Click("DesignToolsView/deleteSaveButton"));
            Assert.True(GameHost.Click("DesignToolsView/closeButton"));
            // The design tools' delete removed the local entity save, so the next reset has
            // neither copy to load.
            Assert.False(File.Exists(Path.Combine(SaveSystem.SavePath, "World-Entities.gd")));
            Assert.Equal(new[] { "ServiceLoadComplete=False", "LocalLoadComplete=False", "NewGamesLoadComplete=True" }, ResetGame());
            Assert.True(HasParkAt(parkTile));
        }

        /// <summary>Resets the game as the design tools and the connection watchdog do; returns the save loading steps it took.</summary>
        private static List<string> ResetGame()
        {
            var observer = new SaveLoadObserver();
            EventRelay.Register(observer, typeof(SaveEvent));
            GameManager.ResetGame();
            // Waits up to 3000 frames for the overview with the splash view gone, which marks the
            // end of loading.
            Assert.True(GameHost.RunUntil(() => GameFixture.IsInOverview() && !ViewManager.Instance.IsActiveView(View.SplashView), 3000));
            // After any load, the stats' entity total must match the entities actually in the
            // city.
            Assert.Equal(City.Instance.EntityCollection.GetEntities().Count, CityManager.CityStats.TotalCityEntities);
            // Unregistered so later events are not added to this observer's steps.
            EventRelay.Unregister(observer, typeof(SaveEvent));
            return observer.Steps;
        }

        private static bool HasParkAt(Point tile)
        {
            // Matches parks by grid coordinates only.
            return City.Instance.EntityCollection.GetEntities().OfType<Park>().Any(p => p.GridPos.x == tile.x && p.GridPos.y == tile.y);
        }

        private sealed class SaveLoadObserver : IEventObserver
        {
            public readonly List<string> Steps = new List<string>();

            public void HandleEvent(IComparable gameEvent, object data)
            {
                // Records each step as event and data joined by "=", for example
                // ServiceLoadComplete with data true gives "ServiceLoadComplete=True".
                Steps.Add(gameEvent + "=" + data);
            }
        }
    }
}
