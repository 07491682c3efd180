/*
 * Tests against the shared running game that check the store and the connection watchdog. The
 * purchase test arms the purchasing module to succeed on its next purchase. It then expects the
 * game's receipt validation to turn that purchase into a failure, shown in a dialog. The watchdog
 * test points the connection check at a URL that does not answer and forces a check. It expects
 * the game to be reset behind a "No Internet" dialog, and after the URL is restored and Retry is
 * pressed, it expects the same HUD building line as before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using CityTransportTycoon.Example;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.ConnectionMonitor;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The running game's store purchase check and connection watchdog.</summary>
    [Collection("Game")]
    public class ServicesTests
    {
        /// <summary>
        /// Name of the environment variable the watchdog test redirects to make the connection
        /// check fail.
        /// </summary>
        private const string ConnectionCheckUrl = "CTT_CONNECTION_CHECK_URL";

        private readonly GameFixture game;

        public ServicesTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void APaidPurchaseIsRefusedByReceiptValidation()
        {
            game.ReturnToOverview();
            // The first entry of the "products" array in the catalog JSON, whatever its id is.
            string productId = JsonDocument.Parse(Resources.Load<TextAsset>("IAPProductCatalog").text).RootElement.GetProperty("products")[0].GetProperty("id").GetString();
            InAppPurchaseManager purchases = Store.Instance.PurchaseManager;
            var failures = new List<string>();
            string success = null;
            // Handlers are held in locals so the same delegates can be unsubscribed after the
            // wait.
            Action<string> onFail = failures.Add;
            Action<string> onSuccess = id => success = id;
            purchases.OnPurchaseFail += onFail;
            purchases.OnPurchaseSuccess += onSuccess;

            // The store step itself succeeds, so the failure asserted below can only come from
            // validating the receipt.
            StandardPurchasingModule.SucceedNextPurchaseForTests();
            purchases.PurchaseItem(productId);
            // The timeout result is not asserted; the assertions on failures and success below
            // catch a purchase that never ends.
            GameHost.RunUntil(() => failures.Count == 1, 100);
            purchases.OnPurchaseFail -= onFail;
            purchases.OnPurchaseSuccess -= onSuccess;

            Assert.Equal(new[] { productId }, failures);
            Assert.Null(success);
            Assert.Contains(GameDialogDescriptors.FailedToPurchase.title, GameHost.Screen());
            // Dismisses the failure dialog so the next test starts without it.
            Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
        }

        /// <summary>The watchdog notices the lost connection, resets the game and shows "No Internet" until the connection is back and the player taps Retry.</summary>
        [Fact]
        public void LosingTheConnectionResetsTheGameBehindNoInternetUntilRetryBringsTheCityBack()
        {
            game.ReturnToOverview();
            // The whole HUD line is kept, for example "buildingLimitValue: …", so the restored
            // city can be compared with it exactly.
            string buildings = HudLine("buildingLimitValue");
            string url = Environment.GetEnvironmentVariable(ConnectionCheckUrl);
            // Appending ".missing" makes the same host answer with a path that should not exist.
            Environment.SetEnvironmentVariable(ConnectionCheckUrl, url + ".missing");
            try
            {
                // the watchdog's next check, due within 30 s, made now
                ConnectionMonitor.Instance.RequestCheckForInternetConnection();
                // Waits up to twenty-two seconds of frames for the dialog.
                Assert.True(GameHost.RunUntil(() => ViewManager.Instance.IsActiveView(View.GameDialog), (int)(22f / GameHost.FrameTime)));
                // Five more seconds lets the reset behind the dialog take effect before checking
                // that the game is unloaded and the splash view is showing.
                GameHost.RunFrames((int)(5f / GameHost.FrameTime));
                Assert.False(CityManager.GameLoadedAndInitialized);
                Assert.True(ViewManager.Instance.IsActiveView(View.SplashView));
                Assert.Contains(GameDialogDescriptors.NoInternetConnectionDescriptor.title, GameHost.Screen());
            }
            finally
            {
                // Restored in finally so a failed assertion cannot leave later tests without a
                // connection.
                Environment.SetEnvironmentVariable(ConnectionCheckUrl, url);
            }

            // Retry is pressed only after the URL is back, so the next check succeeds and the game
            // reloads.
            Assert.True(GameHost.Click("GameDialogView/AcceptButton"));
            Assert.True(GameHost.RunUntil(() => GameFixture.IsInOverview() && !ViewManager.Instance.IsActiveView(View.SplashView), 600));
            Assert.False(ViewManager.Instance.IsActiveView(View.GameDialog));
            Assert.Equal(buildings, HudLine("buildingLimitValue"));
        }

        private static string HudLine(string name)
        {
            // First takes the first line whose trimmed text starts with the name and a colon, and
            // throws if the screen has no such line.
            return GameHost.Screen().Split('\n').First(line => line.Trim().StartsWith(name + ":"));
        }
    }
}
