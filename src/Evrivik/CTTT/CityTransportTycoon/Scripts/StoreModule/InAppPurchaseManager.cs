/*
 * Implements Unity IAP's store listener. Initialize builds the product configuration from the
 * default catalog and starts UnityPurchasing, which later calls OnInitialized or
 * OnInitializeFailed. The controller and extension provider are static, so every instance shares
 * them. Each completed purchase is left pending and handed to PlayfabValidator, and only a
 * successful validation raises OnPurchaseSuccess and confirms the pending purchase. Failed
 * validations and store failures other than a user cancel raise OnPurchaseFail.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Evrivik.Core.Debugging;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    public class InAppPurchaseManager : IStoreListener
    {
        private static IStoreController storeController;
        private static IExtensionProvider storeExtensionProvider;
        private ProductCatalog catalog;

        public Action<string> OnPurchaseFail { get; set; }

        public Action<string> OnPurchaseSuccess { get; set; }

        /// <summary>
        /// Logs an error on every read while either object is still null, which is the case before
        /// OnInitialized has run.
        /// </summary>
        public bool IsStoreInitialized
        {
            get
            {
                if (storeController == null)
                {
                    DebugTools.LogError("InAppPurchaseManager -- Store Controller is null!");
                    return false;
                }
                if (storeExtensionProvider == null)
                {
                    DebugTools.LogError("InAppPurchaseManager -- Store Extension Provider is null!");
                    return false;
                }
                return true;
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            storeExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            DebugTools.LogError("InAppPurchaseManager -- OnInitializeFailed error: {0}", error.ToString());
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs result)
        {
            Validate(result.purchasedProduct);
            // Pending keeps the transaction open with the store until ConfirmPendingPurchase is
            // called in OnValidate, so a purchase whose validation fails is not confirmed here.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            DebugTools.LogError("InAppPurchaseManager -- OnPurchaseFailed -- productID: {0}, reason: {1}", new object[]
            {
                product.definition.id,
                failureReason.ToString()
            });
            // A user cancellation is logged but does not raise OnPurchaseFail.
            if (failureReason == PurchaseFailureReason.UserCancelled)
            {
                return;
            }
            OnPurchaseFail.SafeInvoke(failureReason.ToString());
        }

        public void Initialize()
        {
            catalog = ProductCatalog.LoadDefaultCatalog();
            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);
            UnityPurchasing.Initialize(this, builder);
        }

        public Product GetProduct(string productId)
        {
            if (IsStoreInitialized)
            {
                return storeController.products.WithID(productId);
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when the store is not ready or the product is missing or
        /// unavailable, so callers should treat empty as no price to show.
        /// </summary>
        public string GetLocalizedPrice(string productID)
        {
            if (!IsStoreInitialized)
            {
                DebugTools.LogError("InAppPurchaseManager -- GetLocalizedPrice -- Store Not Initialized");
                return string.Empty;
            }
            Product product = storeController.products.WithID(productID);
            if (product != null && product.availableToPurchase)
            {
                return product.metadata.localizedPriceString;
            }
            DebugTools.LogError("InAppPurchaseManager -- Error PurchaseItem -- Item Not Found: {0}", productID);
            return string.Empty;
        }

        public void PurchaseItem(string productId)
        {
            if (!IsStoreInitialized)
            {
                DebugTools.LogError("InAppPurchaseManager -- Error PurchaseItem -- Store Not Initialized");
                return;
            }
            Product product = storeController.products.WithID(productId);
            // Only products the store marks as available start a purchase; the outcome then
            // arrives through ProcessPurchase or OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                storeController.InitiatePurchase(product);
                return;
            }
            DebugTools.LogError("InAppPurchaseManager -- Error PurchaseItem -- Item Not Found: {0}", productId);
        }

        private void Validate(Product resultPurchasedProduct)
        {
            PlayfabValidator.Validate(resultPurchasedProduct, OnValidate, OnValidationFailed);
        }

        /// <summary>
        /// The string is a message when PlayFab has no login, but it is the product id when the
        /// validation request fails or throws.
        /// </summary>
        private void OnValidationFailed(string reason)
        {
            DebugTools.LogError("InAppPurchaseManager -- Receipt validation failed: {0}", reason);
            OnPurchaseFail.SafeInvoke(reason);
        }

        private void OnValidate(string productId)
        {
            // Subscribers hear of success before the purchase is confirmed with the store, and the
            // product is looked up again by the id the validator returns.
            OnPurchaseSuccess.SafeInvoke(productId);
            storeController.ConfirmPendingPurchase(GetProduct(productId));
        }
    }
}
