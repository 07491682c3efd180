using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.ConnectionMonitor;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Social.Playfab;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The running game's PlayFab login and data, save service, store purchases and connection watchdog (J31).</summary>
    [Collection("Game")]
    public class ServicesTests
    {
        private const string ConnectionCheckUrl = "CTT_CONNECTION_CHECK_URL";

        private readonly GameFixture game;

        public ServicesTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void DeviceLoginGivesAPlayerWithTheTitleCurrenciesAndTitleDataIsServed()
        {
            game.ReturnToOverview();
            PlayfabManager manager = PlayfabManager.Instance;
            Assert.True(manager.IsLoggedIn);

            var service = new PlayFabDatabaseService("VersionInfo", "DatabaseVersion", "androidMinVersion");
            bool? versionLoaded = null;
            service.GetDatabaseVersion(success => versionLoaded = success);
            Assert.True(GameHost.RunUntil(() => versionLoaded.HasValue, 100));
            Assert.True(versionLoaded.Value);
            Assert.Equal(3, service.DatabaseVersionMap.Count);
            Assert.NotNull(System.Version.Parse(service.DatabaseVersionMap["DatabaseVersion"]));

            bool? filesLoaded = null;
            service.GetDatabaseFiles(new List<string> { "PlayerLevel", "NoSuchFile" }, success => filesLoaded = success);
            Assert.True(GameHost.RunUntil(() => filesLoaded.HasValue, 100));
            Assert.Equal(new[] { "PlayerLevel" }, service.DatabaseMap.Keys);
        }

        [Fact]
        public void TheCitySavesMakeARoundTripThroughThePlayerUserData()
        {
            game.ReturnToOverview();
            var service = new PlayFabSaveService();
            service.RegisterSaveComponent(((ISerializedModule<BaseSaveComponent>)City.Instance.EntityCollection).SaveComponent);
            string saved = File.ReadAllText(Path.Combine(SaveSystem.SavePath, "World-Entities.gd"));

            Assert.True(LoadUserData(service));
            Assert.Equal(saved, service.SaveDataMap["World-Entities.gd"]);

            service.DeleteAllUserData();
            Assert.True(LoadUserData(service));
            Assert.Empty(service.SaveDataMap);

            SaveSystem.SaveAll();
            Assert.True(LoadUserData(service));
            Assert.Equal(saved, service.SaveDataMap["World-Entities.gd"]);
        }

        [Fact]
        public void StorePurchasesAreDeclinedAndAPaidOneIsRefusedByReceiptValidation()
        {
            game.ReturnToOverview();
            string productId = JsonDocument.Parse(Resources.Load<TextAsset>("IAPProductCatalog").text).RootElement.GetProperty("products")[0].GetProperty("id").GetString();
            InAppPurchaseManager purchases = Store.Instance.PurchaseManager;
            var failures = new List<string>();
            string success = null;
            Action<string> onFail = failures.Add;
            Action<string> onSuccess = id => success = id;
            purchases.OnPurchaseFail += onFail;
            purchases.OnPurchaseSuccess += onSuccess;
            Assert.StartsWith("$", purchases.GetLocalizedPrice(productId));

            purchases.PurchaseItem(productId);
            GameHost.RunUntil(() => failures.Count == 1, 100);
            StandardPurchasingModule.SucceedNextPurchaseForTests();
            purchases.PurchaseItem(productId);
            GameHost.RunUntil(() => failures.Count == 2, 100);
            purchases.OnPurchaseFail -= onFail;
            purchases.OnPurchaseSuccess -= onSuccess;

            Assert.Equal(new[] { PurchaseFailureReason.PaymentDeclined.ToString(), productId }, failures);
            Assert.Null(success);
            Assert.Contains(GameDialogDescriptors.FailedToPurchase.title, GameHost.Screen());
            Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
        }

        [Fact]
        public void ConnectionMonitorReportsAConnectionToTheAddressTheSettingNames()
        {
            game.ReturnToOverview();
            bool checkDone = false;
            ConnectionMonitor.Instance.RequestCheckForInternetConnection(() => checkDone = true);
            Assert.True(GameHost.RunUntil(() => checkDone, 300));
            Assert.True(ConnectionMonitor.Instance.GetLastInternetConnectionCheckResult());
        }

        /// <summary>J31: the watchdog notices the lost connection, resets the game and shows "No Internet" until the connection is back and the player taps Retry.</summary>
        [Fact]
        public void LosingTheConnectionResetsTheGameBehindNoInternetUntilRetryBringsTheCityBack()
        {
            game.ReturnToOverview();
            string buildings = HudLine("buildingLimitValue");
            string url = Environment.GetEnvironmentVariable(ConnectionCheckUrl);
            Environment.SetEnvironmentVariable(ConnectionCheckUrl, url + ".missing");
            try
            {
                // the watchdog's next check, due within 30 s, made now
                ConnectionMonitor.Instance.RequestCheckForInternetConnection();
                Assert.True(GameHost.RunUntil(() => ViewManager.Instance.IsActiveView(View.GameDialog), (int)(22f / GameHost.FrameTime)));
                GameHost.RunFrames((int)(5f / GameHost.FrameTime));
                Assert.False(CityManager.GameLoadedAndInitialized);
                Assert.True(ViewManager.Instance.IsActiveView(View.SplashView));
                Assert.Contains(GameDialogDescriptors.NoInternetConnectionDescriptor.title, GameHost.Screen());
            }
            finally
            {
                Environment.SetEnvironmentVariable(ConnectionCheckUrl, url);
            }

            Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
            Assert.True(GameHost.RunUntil(() => GameFixture.IsInOverview() && !ViewManager.Instance.IsActiveView(View.SplashView), 600));
            Assert.False(ViewManager.Instance.IsActiveView(View.GameDialog));
            Assert.Equal(buildings, HudLine("buildingLimitValue"));
        }

        private static string HudLine(string name)
        {
            return GameHost.Screen().Split('\n').First(line => line.Trim().StartsWith(name + ":"));
        }

        private static bool LoadUserData(PlayFabSaveService service)
        {
            bool? loaded = null;
            service.GetUserDataComplete = success => loaded = success;
            service.GetUserData();
            GameHost.RunUntil(() => loaded.HasValue, 100);
            return loaded == true;
        }
    }
}
