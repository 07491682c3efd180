// Stand-in for Unity IAP's UnityPurchasing, ConfigurationBuilder and StandardPurchasingModule: a store that initialises with the catalog and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        internal bool succeedNextPurchase;

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }

        /// <summary>Stand-in only, for tests: the next purchase is paid instead of declined.</summary>
        public static void SucceedNextPurchaseForTests()
        {
            instance.succeedNextPurchase = true;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder(StandardPurchasingModule module)
        {
            this.module = module;
        }

        internal StandardPurchasingModule module { get; private set; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
            Product[] products = builder.products.ConvertAll(definition => new Product(definition, catalog.GetMetadata(definition.id))).ToArray();
            StoreController controller = new StoreController(listener, builder.module, products);
            PurchasingAnswers.Enqueue(() =>
            {
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(controller, controller);
            });
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;
        private readonly StandardPurchasingModule module;

        internal StoreController(IStoreListener listener, StandardPurchasingModule module, Product[] products)
        {
            this.listener = listener;
            this.module = module;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            // There is no check that the product is available or that another purchase is pending;
            // Unity reports those cases as purchase failures.
            bool paid = module.succeedNextPurchase;
            module.succeedNextPurchase = false;
            PurchasingAnswers.Enqueue(() =>
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transactionId = Guid.NewGuid().ToString("N");
                string payload = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "json", JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", transactionId }, { "productId", product.definition.id } }) },
                    { "signature", string.Empty }
                });
                product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", transactionId }, { "Payload", payload } });
                // The returned result is ignored; Unity finishes the transaction on Complete and
                // waits for ConfirmPendingPurchase on Pending.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            // Only logs, while Unity tells the store to finish the pending transaction.
            Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " confirmed");
        }
    }
}
