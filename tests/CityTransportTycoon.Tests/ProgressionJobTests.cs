/*
 * Covers player progression through the running game: mission completion and claiming, XP and
 * level-ups with content unlocking, card details, free and granted card packs, and card upgrades
 * from a building's info panel. Local state from the wallet, the level data and the card inventory
 * is compared with the server inventory fetched through the PlayFab client API, and with files in
 * the save folder. FinishPayoffs follows any action that can open ceremonies: it clicks through
 * pack openings, level-ups and card upgrades until none is active and returns their screen text
 * for assertions. CompleteTheTutorial is shared with MetaJobTests, so both classes start with the
 * tutorial done.
 */
using System.IO;
using System.Linq;
using System.Text;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>Missions, XP and level-up, content unlocking, the card collection, card packs and card upgrades.</summary>
    [Collection("Game")]
    public class ProgressionJobTests
    {
        /// <summary>
        /// Mission ids and card uids looked up in the game data by the tests below.
        /// </summary>
        private const int OpenPackMissionId = 3;
        private const int SpendMissionId = 8;
        private const int ResidentialSmallCard = 101;
        private const int CommercialSmallCard = 201;

        private readonly GameFixture game;

        public ProgressionJobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void OpenPackAndSpendMissionsAreCompletedByBuyingAPackAndTheOpenPackOneIsClaimedAndReplaced()
        {
            game.ReturnToOverview();
            CompleteTheTutorial();
            MissionSystem missions = MissionSystem.Instance;
            Mission openPack = missions.GetMission(OpenPackMissionId);
            Mission spend = missions.GetMission(SpendMissionId);
            // Both missions are made active so that the pack purchase counts toward them.
            missions.SetMissionActive(openPack);
            missions.SetMissionActive(spend);

            BuyBasicPack();
            Assert.True(openPack.HasCompleted);
            Assert.True(spend.HasCompleted);

            // Read after the purchase and before claiming, so the checks below measure only the
            // claim's reward.
            int credits = Player.Wallet.GetCreditBalance();
            int xp = TotalXp();
            int rewardCards = Owned(501);
            OpenMissions();
            Assert.Contains("missionObjectiveText: Open 1 card pack(s)", GameHost.Screen());
            // The row is addressed by the mission's index among the active missions, taken while
            // it is still active.
            Assert.True(GameHost.Click(MissionRow(openPack) + "/claimBar/claimButton"));
            FinishPayoffs();
            Assert.True(GameHost.Click("MissionView/exitButton"));

            // Claiming gives 10 credits, 80 XP and one card 501.
            Assert.Equal(credits + 10, Player.Wallet.GetCreditBalance());
            Assert.Equal(xp + 80, TotalXp());
            Assert.Equal(rewardCards + 1, Owned(501));
            Assert.Contains(OpenPackMissionId, missions.CompletedMissions);
            Assert.DoesNotContain(openPack, missions.ActiveMissions);
            // The claimed mission leaves the active list and is replaced, keeping three active.
            Assert.Equal(3, missions.ActiveMissions.Count);
        }

        /// <summary>Also after a reload of the game, the level-up reaches its payoff once.</summary>
        [Fact]
        public void MissionXpRaisesTheLevelWithItsCeremonyAndUnlocksTheCardsOfThatLevelForGood()
        {
            game.ReturnToOverview();
            // Reloads first, so the level-up is checked on a freshly loaded game.
            Reload();
            // The live, level-locked card with the lowest unlock level; its unlock level is the
            // level to reach.
            CardData locked = GameDatabase.Instance.CardDatabase.Values
                .Where(card => card.isLive && card.contentUnlockCondition == (int)ContentUnlockConditionEnum.Level && !card.IsUnlocked())
                .OrderBy(card => card.unlockValue)
                .First();
            // While the card is locked, its details cannot be shown.
            Assert.False(CardFlowSelector.CanShowCardDetails(locked, false));
            GiveXpJustShortOf(locked.unlockValue);
            // Observer registered only around the mission skip, so it counts just that action's
            // level-up payoffs.
            LevelUpPayoffs payoffs = new LevelUpPayoffs();
            EventRelay.Register(payoffs, typeof(PayoffEvents));

            string ceremonies = SkipHardMission();

            EventRelay.Unregister(payoffs, typeof(PayoffEvents));
            // Exactly one LevelUp payoff. The player also lands on the unlock level itself, so the
            // mission's XP must cross that level and not the next.
            Assert.Equal(1, payoffs.Count);
            Assert.Equal(locked.unlockValue, Player.PlayerLevel.CurrentLevelData.currentLevel);
            Assert.Contains("[LevelupView]", ceremonies);
            Assert.Contains("levelText: " + locked.unlockValue, ceremonies);
            Assert.Contains("playerLevelValue: " + locked.unlockValue, GameHost.Screen());
            // The server's "XP" virtual currency must equal the local total.
            Assert.Equal(TotalXp(), ServerInventory().VirtualCurrency["XP"]);
            Assert.True(locked.IsUnlocked());
            string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveFolder", "ContentAvailability.gd"));
            // The unlock is kept in the content availability save file, with the card uid written
            // in quotes.
            Assert.Contains("\"" + locked.uid + "\"", saved);
        }

        [Fact]
        public void TappingAnOwnedCardShowsItsDetailsWithItsCosts()
        {
            game.ReturnToOverview();
            CompleteTheTutorial();
            // Precondition: the player owns at least one of this card, so its details can open.
            Assert.True(Owned(ResidentialSmallCard) > 0);

            TapCardInBuildingsHud(ResidentialSmallCard);

            Assert.True(ViewManager.Instance.IsActiveView(View.CardDetailsView));
            string screen = GameHost.Screen();
            // Details show a build cost of 100 and an upgrade cost of 150.
            Assert.Contains("buildCost: 100", screen);
            Assert.Contains("upgradeCost: 150", screen);
            Assert.True(GameHost.Click("CardDetailsView/closeButton"));
            Assert.True(GameHost.RunUntil(GameFixture.IsInOverview, 60));
            Assert.False(ViewManager.Instance.IsActiveView(View.CardDetailsView));
        }

        [Fact]
        public void TheStoresFreePackIsOpenedInItsCeremonyRecordedForAnalyticsAndItsCardsJoinTheCollection()
        {
            game.ReturnToOverview();
            CompleteTheTutorial();
            // Local and server card totals are read before the free pack.
            int cards = OwnedCards();
            int serverCards = ServerCards();
            OpenStore();

            using (MetaJobTests.LogRecorder log = new MetaJobTests.LogRecorder())
            {
                Assert.True(GameHost.Click("StoreView/cards/freeCardTemplate(Clone)"));
                Assert.Contains("packName: Basic", FinishPayoffs());
                // The opening is logged for analytics as coming from the shop and as skipped.
                Assert.Contains(log.Lines, line => line.StartsWith("DeltaDNA event: cardpackOpening {cardpack_from=from_shop, cardpack_skip=True"));
            }
            // After use the free pack button is gone, so the click returns false.
            Assert.False(GameHost.Click("StoreView/cards/freeCardTemplate(Clone)"));
            Assert.True(GameHost.Click("StoreView/closeButton"));

            // The free pack adds five cards both locally and on the server.
            Assert.Equal(cards + 5, OwnedCards());
            Assert.Equal(serverCards + 5, ServerCards());
        }

        [Fact]
        public void APackGivenByTheDesignToolsIsOpenedFromTheHudPackButton()
        {
            game.ReturnToOverview();
            CompleteTheTutorial();
            int cards = OwnedCards();
            Assert.True(GameHost.Click("CityStatsHUDView/settingsButton"));
            Assert.True(GameHost.Click("SettingsView/designToolsButton"));
            Assert.True(GameHost.Click("DesignToolsView/Tabs/Cards"));
            // "2" is typed into the pack field of the design tools before asking for a pack.
            GameHost.ViewCanvas.transform.Find("DesignToolsView/Cards/getPackField").GetComponent<InputField>().text = "2";
            Assert.True(GameHost.Click("DesignToolsView/Cards/getPackButton"));
            Assert.True(GameHost.Click("DesignToolsView/closeButton"));

            Assert.True(GameHost.Click("OverviewHUDView/packButton"));
            Assert.Contains("packName: Basic", FinishPayoffs());
            // Opening from the HUD uses up the granted pack and adds five cards.
            Assert.False(PackInventoryManager.Instance.HasPack());
            Assert.Equal(cards + 5, OwnedCards());
        }

        [Fact]
        public void UpgradingAShopFromItsInfoPanelMergesItsCardsForCoinsAndXpAndRaisesIt()
        {
            game.ReturnToOverview();
            CompleteTheTutorial();
            CardData card = GameDatabase.Instance.GetCardByUid(CommercialSmallCard);
            // Four more cards are added so that an upgrade by merging is possible.
            CardInventoryManager.Instance.AddCard(card, 4);
            RCITBuilding shop = City.Instance.EntityCollection.GetEntities().OfType<RCITBuilding>().First(b => b.StaticData.uid == CommercialSmallCard);
            int owned = Owned(CommercialSmallCard);
            int serverOwned = ServerOwned(CommercialSmallCard);
            int coins = Player.Wallet.GetCoinBalance();
            int xp = TotalXp();

            // A zero-length drag on the shop's screen position taps it and opens its info panel.
            Vector2 point = Camera.main.WorldToScreenPoint(shop.transform.position);
            GameHost.Drag(point, point, 1);
            Assert.True(GameHost.Click("RCITInfoPanelView/upgradeButton"), GameHost.Screen());
            Assert.True(GameHost.Click("CardDetailsView/upgradeButton"), GameHost.Screen());
            string ceremonies = FinishPayoffs();
            // The card details screen is captured before it is closed, for the gauge check below.
            string details = GameHost.Screen();
            Assert.True(GameHost.Click("CardDetailsView/closeButton"));
            // Deselects and returns to the overview so the next test starts clean.
            City.Instance.SelectionManager.DeselectEntity();
            game.ReturnToOverview();

            Assert.Contains("[CardUpgradeView]", ceremonies);
            // The upgrade turns the shop into the next card uid, 201 into 202.
            Assert.Equal(CommercialSmallCard + 1, shop.StaticData.uid);
            // Lines are trimmed and matched whole, so the gauge text must show exactly the owned
            // count of the upgraded card.
            Assert.Contains("gaugeText: " + Owned(CommercialSmallCard + 1), details.Split('\n').Select(line => line.Trim()));
            // Four cards are merged away locally and on the server; the upgrade costs UpgradeCost
            // coins and gives 40 XP.
            Assert.Equal(owned - 4, Owned(CommercialSmallCard));
            Assert.Equal(coins - card.UpgradeCost, Player.Wallet.GetCoinBalance());
            Assert.Equal(xp + 40, TotalXp());
            Assert.Equal(serverOwned - 4, ServerOwned(CommercialSmallCard));
        }

        #region Playing

        private static void OpenStore()
        {
            // Waits up to 300 frames for store items before opening the store.
            Assert.True(GameHost.RunUntil(() => Store.Instance.Database.GetStoreItems().Count > 0, 300));
            Assert.True(GameHost.Click("OverviewHUDView/storeButton"));
        }

        private static void BuyBasicPack()
        {
            OpenStore();
            // Single fails unless exactly one store button carries the "Basic pack" label.
            Button buy = Object.FindObjectsOfType<StoreCardButton>()
                .Where(b => b.GetComponentsInChildren<Text>().Any(t => t.text == "Basic pack"))
                .Select(b => b.GetComponent<Button>())
                .Single();
            buy.onClick.Invoke();
            FinishPayoffs();
            Assert.True(GameHost.Click("StoreView/closeButton"));
        }

        private static void OpenMissions()
        {
            Assert.True(GameHost.Click("OverviewHUDView/missionsButton"));
            Assert.True(ViewManager.Instance.IsActiveView(View.MissionView));
        }

        private static string MissionRow(Mission mission)
        {
            // Row name is "mission" plus the mission's index in the active list.
            return "MissionView/panel/mission" + MissionSystem.Instance.ActiveMissions.IndexOf(mission);
        }

        /// <summary>The design tools' shortcut to a player one XP short of the level, which is then crossed by playing.</summary>
        private static void GiveXpJustShortOf(int level)
        {
            // Adds the XP the level needs minus one minus the current total; for a level needing
            // 1000 and a total of 640, it adds 359, leaving 999.
            Player.PlayerLevel.AddXp(GameDatabase.Instance.PlayerLevelData.Single(data => data.playerLevel == level).xpTotal - 1 - TotalXp());
        }

        /// <summary>Skips the hard mission, confirming its credit price (or claims it when already done), for its XP; returns the ceremonies seen.</summary>
        private static string SkipHardMission()
        {
            OpenMissions();
            // Exactly one active mission must be hard.
            Mission hard = MissionSystem.Instance.ActiveMissions.Single(m => m.StaticData.Difficulty == DifficultyEnum.Hard);
            int xp = TotalXp();
            // A completed hard mission is claimed; otherwise it is skipped, and the accepted
            // dialog charges its SkipAmount in credits.
            if (hard.HasCompleted)
            {
                Assert.True(GameHost.Click(MissionRow(hard) + "/claimBar/claimButton"));
            }
            else
            {
                int credits = Player.Wallet.GetCreditBalance();
                Assert.True(GameHost.Click(MissionRow(hard) + "/skipBar/skipButton"));
                Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
                Assert.Equal(credits - hard.StaticData.SkipData.SkipAmount, Player.Wallet.GetCreditBalance());
            }
            // Either path must add the mission's reward XP.
            Assert.Equal(xp + hard.StaticData.Reward.RewardXp, TotalXp());
            // Ceremonies are cleared before the exit button is clicked, and their text is
            // returned.
            string ceremonies = FinishPayoffs();
            Assert.True(GameHost.Click("MissionView/exitButton"));
            return ceremonies;
        }

        internal static void CompleteTheTutorial()
        {
            // A boot message of the day is closed first so that the HUD buttons are reachable.
            if (ViewManager.Instance.IsActiveView(View.MessageOfTheDayView))
            {
                Assert.True(GameHost.Click("MessageOfTheDayView/okButton"));
                Assert.True(GameHost.RunUntil(() => !ViewManager.Instance.IsActiveView(View.MessageOfTheDayView), 60));
            }
            GameHost.RunFrames(10);
            if (!TutorialManager.Instance.IsTutorialCompleted)
            {
                // Opening and closing the infrastructure HUD lets an unfinished tutorial complete;
                // its reward ceremonies are then cleared.
                Assert.True(GameHost.Click("OverviewHUDView/infrastructureButton"));
                Assert.True(GameHost.Click("InfrastructureHUDView/closeButton"));
                Assert.True(GameHost.RunUntil(() => TutorialManager.Instance.IsTutorialCompleted, 120));
                FinishPayoffs();
            }
        }

        /// <summary>What the design tools' reload button does (the button itself leaves the game paused behind the closed tools).</summary>
        private static void Reload()
        {
            // Waits first for the game to leave the overview and then, within 3000 frames, to
            // return with the splash gone; waiting only for the overview could pass before the
            // reset took effect.
            GameManager.ResetGame();
            Assert.True(GameHost.RunUntil(() => !GameFixture.IsInOverview(), 60));
            Assert.True(GameHost.RunUntil(() => GameFixture.IsInOverview() && !ViewManager.Instance.IsActiveView(View.SplashView), 3000));
            CompleteTheTutorial();
        }

        private static void TapCardInBuildingsHud(int cardId)
        {
            Assert.True(GameHost.Click("OverviewHUDView/buildingsButton"));
            Assert.True(GameHost.Click("DepotsAndBuildingsHUDView/rcitButton"));
            // The card button is found by uid and pressed through onClick; Single fails unless
            // exactly one button shows this card.
            CardButton card = Object.FindObjectsOfType<CardButton>().Single(c => c.CardData != null && c.CardData.uid == cardId);
            card.GetComponent<Button>().onClick.Invoke();
            GameHost.RunFrames(2);
        }

        /// <summary>Goes through the ceremonies the payoff sequence opens (card level-up, level-up, pack opening) until none is left; returns what they showed.</summary>
        private static string FinishPayoffs()
        {
            StringBuilder seen = new StringBuilder();
            // At most 20 rounds of 30 frames each. A round handles one active ceremony and appends
            // its screen text, and the first round with none active returns. Still running after
            // 20 rounds fails the test.
            for (int i = 0; i < 20; i++)
            {
                GameHost.RunFrames(30);
                if (ViewManager.Instance.IsActiveView(View.CardOpening))
                {
                    seen.Append(GameHost.Screen());
                    GameHost.Click("CardOpeningView/openingStepView/skipButton");
                    // The recap close click is retried for up to 300 frames until the button takes
                    // it.
                    Assert.True(GameHost.RunUntil(() => GameHost.Click("CardOpeningView/recapStepView/closeButton"), 300));
                }
                else if (ViewManager.Instance.IsActiveView(View.LevelupCeremony))
                {
                    seen.Append(GameHost.Screen());
                    Assert.True(GameHost.Click("LevelupView/okButton"));
                }
                else if (ViewManager.Instance.IsActiveView(View.CardUpgradeView))
                {
                    seen.Append(GameHost.Screen());
                    Assert.True(GameHost.Click("CardUpgradeView/actionButton"));
                }
                else
                {
                    return seen.ToString();
                }
            }
            Assert.Fail("The payoff ceremonies do not end");
            return null;
        }

        private sealed class LevelUpPayoffs : IEventObserver
        {
            public int Count { get; private set; }

            public void HandleEvent(System.IComparable gameEvent, object data)
            {
                // Only LevelUp payoffs are counted; other payoff events are ignored.
                if (gameEvent.Equals(PayoffEvents.LevelUp))
                {
                    Count++;
                }
            }
        }

        #endregion

        #region The player's state

        private static int TotalXp()
        {
            // The sum of these two level fields is used as the player's total XP throughout,
            // including against the server's XP currency.
            return Player.PlayerLevel.CurrentLevelData.totalXp + Player.PlayerLevel.CurrentLevelData.currentXP;
        }

        private static int Owned(int cardId)
        {
            // Zero when the inventory has no entry for the card.
            return CardInventoryManager.Instance.GetOwnedCardById(cardId)?.AmountAvailable ?? 0;
        }

        private static int OwnedCards()
        {
            return CardInventoryManager.Instance.SaveData.Cards.Values.Sum(card => card.AmountAvailable);
        }

        private static GetUserInventoryResult ServerInventory()
        {
            GetUserInventoryResult inventory = null;
            // The request answers asynchronously; an error fails the test, and success is awaited
            // for up to 60 frames.
            PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), result => inventory = result, error => Assert.Fail(error.ErrorMessage));
            Assert.True(GameHost.RunUntil(() => inventory != null, 60));
            return inventory;
        }

        private static int ServerCards()
        {
            // Counts server items whose id parsed as an integer is a uid in the card database.
            return ServerCards(item => GameDatabase.Instance.CardDatabase.ContainsKey(int.Parse(item.ItemId)));
        }

        private static int ServerOwned(int cardId)
        {
            return ServerCards(item => item.ItemId == cardId.ToString());
        }

        private static int ServerCards(System.Func<ItemInstance, bool> which)
        {
            // Waits for local inventory updates to finish before reading the server, so pending
            // card changes are included.
            Assert.True(GameHost.RunUntil(() => !CardInventoryManager.Instance.IsUpdatingInventory, 300));
            // Each item counts its remaining uses, or 1 when the server gives none.
            return ServerInventory().Inventory.Where(which).Sum(item => item.RemainingUses ?? 1);
        }

        #endregion
    }
}
