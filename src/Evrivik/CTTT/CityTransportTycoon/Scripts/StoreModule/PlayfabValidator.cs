/*
 * Sends a store purchase receipt to PlayFab for server-side validation and reports the outcome
 * through two callbacks, each given the product id once a request has been issued. Validate fails
 * at once with a message when PlayFab has no login, and otherwise hands off to the Android path.
 * Receipt parsing walks through nested JSON. It falls back to empty dictionaries and empty
 * strings, so missing keys become empty fields in the request rather than lookup errors.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    public static class PlayfabValidator
    {
        private static readonly string PayloadKey = "Payload";
        private static readonly string JsonKey = "json";
        private static readonly string SignatureKey = "signature";

        public static void Validate(Product product, Action<string> onSuccessCallback, Action<string> onFailCallback)
        {
            if (!BaseSingleton<PlayfabManager>.Instance.IsLoggedIn)
            {
                onFailCallback.SafeInvoke("Not connected to Playfab");
                return;
            }
            ValidateAndroid(product, onSuccessCallback, onFailCallback);
        }

        /// <summary>
        /// Calls to a method marked Conditional are kept only in builds that define the symbol,
        /// here UNITY_ANDROID.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_ANDROID")]
        private static void ValidateAndroid(Product product, Action<string> onSuccessCallback, Action<string> onFailCallback)
        {
            // The Unity IAP receipt is JSON whose Payload entry is itself a JSON string; the json
            // and signature entries are read from that inner object.
            Dictionary<string, object> collectionWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(product.receipt);
            if (collectionWrapper == null)
            {
                collectionWrapper = new Dictionary<string, object>();
            }
            string text = string.Empty;
            if (collectionWrapper.ContainsKey(PayloadKey))
            {
                text = (string)collectionWrapper[PayloadKey];
            }
            Dictionary<string, object> dictionary = (Dictionary<string, object>)MiniJson.JsonDecode(text);
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, object>();
            }
            string empty = string.Empty;
            string empty2 = string.Empty;
            if (dictionary.ContainsKey(JsonKey))
            {
                empty = (string)dictionary[JsonKey];
            }
            if (dictionary.ContainsKey(SignatureKey))
            {
                empty2 = (string)dictionary[SignatureKey];
            }
            // Price is sent in hundredths of the currency unit, and the decimal-to-uint cast
            // truncates: 4.99 gives 499, and 4.995 also gives 499.
            ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest
            {
                ReceiptJson = empty,
                Signature = empty2,
                CurrencyCode = product.metadata.isoCurrencyCode,
                PurchasePrice = (uint)(product.metadata.localizedPrice * 100m)
            };
            // The catch covers exceptions thrown while issuing the request; errors that PlayFab
            // returns arrive through the error delegate instead.
            try
            {
                PlayFabClientAPI.ValidateGooglePlayPurchase(request, delegate(ValidateGooglePlayPurchaseResult result)
                {
                    // Success reports the id from the product definition, not anything taken from
                    // the PlayFab result.
                    onSuccessCallback.SafeInvoke(product.definition.id);
                }, delegate(PlayFabError error)
                {
                    DebugTools.LogError("Playfab exception: {0}", error.GenerateErrorReport());
                    onFailCallback.SafeInvoke(product.definition.id);
                }, null, null);
            }
            catch (Exception arg)
            {
                DebugTools.LogError("Playfab exception: {0}", arg.Message);
                onFailCallback.SafeInvoke(product.definition.id);
            }
        }

        /// <summary>
        /// Kept only in builds that define UNITY_IOS. The Payload entry is sent directly as the
        /// receipt data, and the price uses the same hundredths conversion as on Android but is
        /// cast to int.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_IOS")]
        private static void ValidateIOS(Product product, Action<string> onSuccessCallback, Action<string> onFailCallback)
        {
            Dictionary<string, object> collectionWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(product.receipt);
            if (collectionWrapper == null)
            {
                collectionWrapper = new Dictionary<string, object>();
            }
            string text = string.Empty;
            if (collectionWrapper.ContainsKey(PayloadKey))
            {
                text = (string)collectionWrapper[PayloadKey];
            }
            ValidateIOSReceiptRequest request = new ValidateIOSReceiptRequest
            {
                ReceiptData = text,
                CurrencyCode = product.metadata.isoCurrencyCode,
                PurchasePrice = (int)(product.metadata.localizedPrice * 100m)
            };
            try
            {
                PlayFabClientAPI.ValidateIOSReceipt(request, delegate(ValidateIOSReceiptResult result)
                {
                    onSuccessCallback.SafeInvoke(product.definition.id);
                }, delegate(PlayFabError error)
                {
                    onFailCallback.SafeInvoke(product.definition.id);
                }, null, null);
            }
            catch (Exception)
            {
                DebugTools.LogError("Playfab exception");
                onFailCallback.SafeInvoke(product.definition.id);
            }
        }
    }
}
