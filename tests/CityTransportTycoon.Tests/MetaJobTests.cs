/*
 * Tests for the game's features outside city building, run inside the shared game of the "Game"
 * collection. These cover the store, rewarded video, tutorial, message of the day, settings,
 * language, sound, Facebook login and support. Each test starts by bringing the game back to
 * Overview through `StartInOverview`, then drives the UI with `GameHost` clicks and frame runs. It
 * checks the wallet, the open views, PlayerPrefs and log lines. Because the game is not restarted
 * between tests, most tests put back what they change before they end: coins, credits, entities
 * and open views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.Core.HelpshiftImplementation;
using Evrivik.Core.L10N;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Audio;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Social;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.VideoServices;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MessageOfTheDay;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>Store, video ads, tutorial, message of the day, settings, language, audio, Facebook, analytics, support, dialogs.</summary>
    [Collection("Game")]
    public class MetaJobTests
    {
        /// <summary>
        /// This is the same running game that the other classes in the collection use, which is why
        /// the tests below undo their changes.
        /// </summary>
        private readonly GameFixture game;

        public MetaJobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheStoreSellsForCreditsAndAnswersARealMoneyPurchaseUnpaid()
        {
            StartInOverview();
            int coins = Player.Wallet.GetCoinBalance();
            int credits = Player.Wallet.GetCreditBalance();
            OpenStore();

            // Spending every credit makes the Premium pack unaffordable, so the store must answer
            // with a dialog and not open a card opening.
            Player.Wallet.SpendCredits(credits);
            UnityEngine.Object.FindObjectsOfType<StoreCardButton>().Single(b => b.GetComponentsInChildren<Text>().Any(t => t.text == "Premium pack"))
                .GetComponent<Button>().onClick.Invoke();
            Assert.True(GameHost.RunUntil(() => IsOpen(View.GameDialog), 30));
            Assert.Contains("Message: Not enough credit", GameHost.Screen());
            Assert.Equal(0, Player.Wallet.GetCreditBalance());
            Assert.False(IsOpen(View.CardOpening));
            Assert.True(GameHost.Click("GameDialogView/CloseButton"));
            // The credits are put back before the purchases below, which count from the original
            // balance.
            Player.Wallet.AddCredits(credits, false);

            Assert.True(GameHost.Click("StoreView/tabs/coinButton"));
            Assert.Contains("title: 1000 coins", GameHost.Screen());
            Assert.True(GameHost.Click("StoreView/cards/cardTemplate(Clone)"));
            // Buying the 1000-coin item is paid in credits. The next assert shows that it costs
            // 10.
            Assert.True(GameHost.RunUntil(() => Player.Wallet.GetCoinBalance() == coins + 1000, 60));
            Assert.Equal(credits - 10, Player.Wallet.GetCreditBalance());

            Assert.True(GameHost.Click("StoreView/tabs/creditButton"));
            Assert.Contains("title: 50 credits", GameHost.Screen());
            Assert.True(GameHost.Click("StoreView/cards/cardTemplate(Clone)"));
            // A credit item is bought with real money. Here it only opens a dialog and leaves the
            // credit balance as it was.
            Assert.True(GameHost.RunUntil(() => IsOpen(View.GameDialog), 30));
            Assert.Equal(credits - 10, Player.Wallet.GetCreditBalance());
            Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
            Assert.False(IsOpen(View.GameDialog));

            // With 20 extra credits, the second card item is bought. The balance then returns to
            // credits - 10, which shows that the item cost exactly 20.
            Player.Wallet.AddCredits(20, false);
            Assert.True(GameHost.Click("StoreView/tabs/cardButton"));
            Assert.True(GameHost.Click("StoreView/cards/cardTemplate(Clone)#2"), GameHost.Screen());
            SkipAndCloseCardOpening();
            Assert.Equal(credits - 10, Player.Wallet.GetCreditBalance());
            Assert.Equal(coins + 1000, Player.Wallet.GetCoinBalance());

            Assert.True(GameHost.Click("StoreView/closeButton"));
            Assert.True(GameHost.RunUntil(GameFixture.IsInOverview, 60));
            // These two lines undo the earlier coin purchase: 1000 coins come off and the 10
            // credits spent on them go back. Later tests then see the balances this test started
            // with.
            Player.Wallet.SpendCoins(1000);
            Player.Wallet.AddCredits(10, false);
        }

        [Fact]
        public void TheHudVideoButtonFindsNoRewardedVideo()
        {
            StartInOverview();
            int coins = Player.Wallet.GetCoinBalance();
            // The time of the last rewarded viewing is taken before the click. If it stays the
            // same afterwards, no reward was recorded.
            DateTime lastViewing = VideoServiceManager.Instance.TransactionMetaData.lastRewardVideoViewing.DateTime;
            Assert.True(GameHost.Click("OverviewHUDView/watchVideoButton"));
            GameHost.RunFrames(30);
            Assert.True(GameFixture.IsInOverview());
            Assert.False(IsOpen(View.CardOpening));
            Assert.Equal(coins, Player.Wallet.GetCoinBalance());
            // When no video is found, nothing may change: no coins, no card opening and no new
            // viewing time.
            Assert.Equal(lastViewing, VideoServiceManager.Instance.TransactionMetaData.lastRewardVideoViewing.DateTime);
        }

        [Fact]
        public void TheTutorialRunsAfterTheMessageOfTheDayAndCompletesBackInOverviewWithItsReward()
        {
            StartInOverview();
            CloseBootMessageOfTheDay();
            // If the tutorial is already finished, its saved progress is cleared and it is
            // resumed, so the full sequence runs below.
            if (TutorialManager.Instance.IsTutorialCompleted)
            {
                TutorialSaveData progress = (TutorialSaveData)TutorialManager.Instance.TutorialSaveComponent.SaveData;
                progress.TutorialCompleted = false;
                progress.LastCompletedSequenceId = null;
                TutorialManager.Instance.Resume();
                GameHost.RunFrames(10);
            }
            Assert.False(TutorialManager.Instance.IsTutorialCompleted);
            int coins = Player.Wallet.GetCoinBalance();
            // Log lines are recorded only while the tutorial is being played, so the funnel event
            // found below comes from this run.
            using (LogRecorder log = new LogRecorder())
            {
                Assert.True(GameHost.Click("OverviewHUDView/infrastructureButton"));
                Assert.True(GameHost.Click("InfrastructureHUDView/closeButton"));
                Assert.True(GameHost.RunUntil(() => TutorialManager.Instance.IsTutorialCompleted, 120));
                // The analytics event for the first step of the welcome sequence must be logged
                // while the tutorial plays.
                Assert.Contains(log.Lines, line => line.StartsWith("DeltaDNA event: tutofunnel {tutosequence_id=WELCOME, tutostep_id=OVERVIEW_HUD_ACTIVE"));
            }
            // Completion must reach the tutorial's save file on disk, not only the in-memory flag.
            Assert.Contains("\"TutorialCompleted\":true", File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveFolder", TutorialSaveComponent.SAVE_FILE_NAME)));
            // Finishing the tutorial adds 500 coins. It also opens a card opening, which is closed
            // next so that the game can return to Overview.
            Assert.True(GameHost.RunUntil(() => Player.Wallet.GetCoinBalance() == coins + 500, 60));

            SkipAndCloseCardOpening();
            Assert.True(GameHost.RunUntil(GameFixture.IsInOverview, 60));
        }

        [Fact]
        public void TheMessageOfTheDayShowsTheTitleNewsAndCanBeDismissedForGood()
        {
            StartInOverview();
            CloseBootMessageOfTheDay();
            bool shown = false;
            // The callback sets `shown` once `ProcessMessages` has finished, whether or not the
            // view opened. Errors are ignored, so a failed request shows up only as a timeout.
            Action showMessages = () => PlayfabManager.Instance.GetMessageOfTheDay(result => MessageOfTheDayManager.Instance.ProcessMessages(result, () => shown = true), error => { });

            showMessages();
            Assert.True(GameHost.RunUntil(() => IsOpen(View.MessageOfTheDayView), 60));
            GameHost.RunFrames(10);
            Assert.Contains("title: Welcome, Tycoon!", GameHost.Screen());
            Assert.True(GameHost.Click("MessageOfTheDayView/dontShowToggle"));
            Assert.True(GameHost.Click("MessageOfTheDayView/okButton"));
            Assert.True(GameHost.RunUntil(() => shown, 60));
            Assert.False(IsOpen(View.MessageOfTheDayView));

            shown = false;
            // After "don't show" was chosen, a second request still completes, but the view must
            // stay closed.
            showMessages();
            Assert.True(GameHost.RunUntil(() => shown, 60));
            Assert.False(IsOpen(View.MessageOfTheDayView));
        }

        [Fact]
        public void SettingsOpenFromTheHudWithTheirPagesAndClose()
        {
            StartInOverview();
            OpenSettings();
            // The settings screen must show the PlayFab id of the account that is logged in now.
            Assert.Contains("playfabID: " + PlayfabManager.Instance.PlayFabId, GameHost.Screen());
            Assert.True(SettingsPage("generalMenu").activeSelf);

            Assert.True(GameHost.Click("SettingsView/versionsButton"));
            Assert.True(SettingsPage("versionsMenu").activeSelf);
            Assert.False(SettingsPage("generalMenu").activeSelf);

            Assert.True(GameHost.Click("SettingsView/closeButton"));
            Assert.True(GameHost.RunUntil(() => !IsOpen(View.SettingsView), 60));
        }

        [Fact]
        public void TheLanguagePageSwitchesToFrenchOverEnglishAndBack()
        {
            StartInOverview();
            OpenSettings();
            Assert.True(GameHost.Click("SettingsView/languageButton"));

            Select("SettingsView/languagesMenu/langToggleFrench");
            Assert.True(GameHost.RunUntil(() => Localization.Instance.GetLocalizedString("infrastructurehud_road") == "Route", 10));
            Assert.Equal(Localization.Language.French, Localization.Instance.CurrentLanguage);
            // The choice is stored in PlayerPrefs as the enum's integer value, which is what a
            // later launch reads back.
            Assert.Equal((int)Localization.Language.French, PlayerPrefs.GetInt(Localization.LANGUAGE_SETTING_KEY));
            Assert.Equal("Not enough coin", Localization.Instance.GetLocalizedString("generic__error__not_enough_coin"));

            // Going through Italian before English checks that a switch from French to another
            // language also stores the new value.
            Select("SettingsView/languagesMenu/langToggleItalian");
            Assert.True(GameHost.RunUntil(() => Localization.Instance.CurrentLanguage == Localization.Language.Italian, 10));
            Assert.Equal((int)Localization.Language.Italian, PlayerPrefs.GetInt(Localization.LANGUAGE_SETTING_KEY));

            Select("SettingsView/languagesMenu/langToggleEnglish");
            // The test ends in English because other tests compare English texts.
            Assert.True(GameHost.RunUntil(() => Localization.Instance.GetLocalizedString("infrastructurehud_road") == "Road", 10));
            Assert.Equal(Localization.Language.English, Localization.Instance.CurrentLanguage);
            Assert.True(GameHost.Click("SettingsView/closeButton"));
        }

        [Fact]
        public void CollectingADepotsCoinsPlaysTheirSoundAndTheSoundMuteFromSettingsIsKept()
        {
            StartInOverview();
            Depot depot = (Depot)CityUtils.CreateEntity(GameDatabase.Instance.GetEntityDataByUID<DepotData>(1101), new Point(12, 100));
            City.Instance.EntityCollection.AddNewEntity(depot);
            // The depot is given 50 coins so that the collect button has something to pay out,
            // which makes the sound play.
            depot.SaveData.CurrentCoinCount = 50f;
            City.Instance.SelectionManager.SelectEntity(depot);
            GameHost.RunFrames(2);
            Assert.True(GameHost.Click("DepotInfoPanelView/coinSliderFillButton"));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip == SoundBank.LoadedSoundBank.CoinsCollectShort);
            // The depot and the selection are removed at once, so that no other test finds this
            // extra entity in the city.
            City.Instance.EntityCollection.RemoveEntity(depot);
            City.Instance.SelectionManager.DeselectEntity();
            OpenSettings();
            Assert.True(GameHost.Click("SettingsView/optionsButton"));

            Assert.True(GameHost.Click("SettingsView/optionsMenu/sfxToggle"));
            Assert.True(AudioManager.Instance.IsSfxMuted);
            // The mute state is written to PlayerPrefs under "sfxMute", which keeps it for the
            // next launch.
            Assert.True(PlayerPrefsX.GetBool("sfxMute", false));

            Assert.True(GameHost.Click("SettingsView/optionsMenu/sfxToggle"));
            Assert.False(AudioManager.Instance.IsSfxMuted);
            // The default passed here is `true`, so a `false` result can only come from the stored
            // value.
            Assert.False(PlayerPrefsX.GetBool("sfxMute", true));
            Assert.True(GameHost.Click("SettingsView/closeButton"));
        }

        [Fact]
        public void AFacebookLoginFromSettingsIsAnsweredCancelled()
        {
            StartInOverview();
            OpenSettings();
            Assert.False(SettingsPage("generalMenu/facebookLogoutGroup").activeSelf);
            int attemptsComplete = 0;
            Action countAttempt = () => attemptsComplete++;
            SocialPlatformManager.Instance.OnLoginAttemptComplete += countAttempt;
            // This call makes one login attempt and clicking the button makes another, which is
            // why two completed attempts are expected.
            SocialPlatformManager.Instance.Login(); // as the login button does, but with the settings still open to hear the answer
            Assert.False(SettingsPage("generalMenu/facebookLogoutGroup").activeSelf);
            Assert.True(GameHost.Click("SettingsView/generalMenu/facebookLoginGroup/facebookLoginButton"));
            SocialPlatformManager.Instance.OnLoginAttemptComplete -= countAttempt;
            // After the cancelled login the settings view closes by itself, and the test waits for
            // that.
            Assert.True(GameHost.RunUntil(() => !IsOpen(View.SettingsView), 60));
            Assert.Equal(2, attemptsComplete);
            // A cancelled answer must leave the user logged out and not stuck in "attempting". It
            // must also open no error dialog.
            Assert.False(SocialPlatformManager.Instance.IsLoggedIn);
            Assert.False(SocialPlatformManager.Instance.IsAttemptingLogin);
            Assert.False(IsOpen(View.GameDialog));
        }

        [Fact]
        public void TheSupportButtonsSendTheirRequestsToSupport()
        {
            StartInOverview();
            OpenSettings();
            SupportRequests requests = new SupportRequests();
            // The observer is registered only around the two clicks, so only their events are
            // recorded.
            EventRelay.Register(requests, typeof(HelpshiftEvents));
            Assert.True(GameHost.Click("SettingsView/generalMenu/helpButton"));
            Assert.True(GameHost.Click("SettingsView/generalMenu/contactUsButton"));
            EventRelay.Unregister(requests, typeof(HelpshiftEvents));
            // Both the help button and the contact button send the same request, and the settings
            // view stays open after each.
            Assert.Equal(new[] { HelpshiftEvents.OpenWebApp, HelpshiftEvents.OpenWebApp }, requests.Events);
            Assert.True(IsOpen(View.SettingsView));
            Assert.True(GameHost.Click("SettingsView/closeButton"));
        }

        /// <summary>Back to Overview, waiting for the game to get there if it is still (re)loading.</summary>
        private void StartInOverview()
        {
            game.ReturnToOverview();
            // The wait is long because an earlier test may have left the game reloading.
            Assert.True(GameHost.RunUntil(GameFixture.IsInOverview, 900));
            ProgressionJobTests.CompleteTheTutorial();
        }

        private static bool IsOpen(int view)
        {
            return ViewManager.Instance.IsActiveView(view);
        }

        private static void CloseBootMessageOfTheDay()
        {
            // A message of the day may have opened at boot. It is closed only if it is there.
            if (IsOpen(View.MessageOfTheDayView))
            {
                Assert.True(GameHost.Click("MessageOfTheDayView/okButton"));
                Assert.True(GameHost.RunUntil(() => !IsOpen(View.MessageOfTheDayView), 60));
            }
            // A few frames are run so that views queued behind the message have time to open.
            GameHost.RunFrames(10);
        }

        private static void OpenStore()
        {
            // The store's item list loads asynchronously, so the store button is clicked only once
            // items exist. The screen dump in the message helps when the Basic pack never appears.
            Assert.True(GameHost.RunUntil(() => Store.Instance.Database.GetStoreItems().Count > 0, 900));
            Assert.True(GameHost.Click("OverviewHUDView/storeButton"));
            Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains("title: Basic pack"), 60), GameHost.Screen());
        }

        private static void SkipAndCloseCardOpening()
        {
            Assert.True(GameHost.RunUntil(() => IsOpen(View.CardOpening), 60));
            Assert.True(GameHost.Click("CardOpeningView/openingStepView/skipButton"));
            // The close click is put inside the wait condition, so it is tried again on each check
            // until the recap step has its button and the view has closed.
            Assert.True(GameHost.RunUntil(() => GameHost.Click("CardOpeningView/recapStepView/closeButton") && !IsOpen(View.CardOpening), 60));
        }

        private static void OpenSettings()
        {
            Assert.True(GameHost.Click("CityStatsHUDView/settingsButton"));
            Assert.True(GameHost.RunUntil(() => IsOpen(View.SettingsView), 60));
        }

        private static GameObject SettingsPage(string name)
        {
            // `Find` takes a path below the view canvas. A wrong name returns null, and
            // `.gameObject` then throws, which fails the test.
            return GameHost.ViewCanvas.transform.Find("SettingsView/" + name).gameObject;
        }

        /// <summary>Turns a toggle on, as a tap on an unselected one does.</summary>
        private static void Select(string path)
        {
            Assert.True(GameHost.Click(path));
            // If the first click turned off a toggle that was already on, a second click turns it
            // back on. Either way the toggle ends up on.
            if (!GameHost.ViewCanvas.transform.Find(path).GetComponent<Toggle>().isOn)
            {
                Assert.True(GameHost.Click(path));
            }
        }

        /// <summary>The support requests the game sends.</summary>
        private sealed class SupportRequests : IEventObserver
        {
            /// <summary>
            /// Events are kept in the order they arrive, so the test can compare them as a
            /// sequence.
            /// </summary>
            public readonly List<HelpshiftEvents> Events = new List<HelpshiftEvents>();

            public void HandleEvent(IComparable gameEvent, object data)
            {
                // The cast assumes the observer is registered only for `HelpshiftEvents`, as the
                // test that uses it does.
                Events.Add((HelpshiftEvents)gameEvent);
            }
        }

        /// <summary>The game's log lines while it is open.</summary>
        internal sealed class LogRecorder : IDisposable
        {
            public LogRecorder()
            {
                // The handler is attached when the recorder is created and detached in `Dispose`,
                // so it is meant to be used in a `using` block.
                Application.logMessageReceived += Record;
            }

            public List<string> Lines { get; } = new List<string>();

            public void Dispose()
            {
                Application.logMessageReceived -= Record;
            }

            private void Record(string condition, string stackTrace, LogType type)
            {
                // Only the message text is kept. Stack traces and log types are dropped, so tests
                // match on message prefixes alone.
                Lines.Add(condition);
            }
        }
    }
}
