// Stand-in for Unity IAP's ProductCatalog and IAPConfigurationHelper: the catalog is the Resources TextAsset "IAPProductCatalog" (Unity's IAPProductCatalog.json layout).
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class ProductCatalog
    {
        internal readonly List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        /// <summary>Reads products[].id, products[].type (ProductType number) and products[].googlePrice.num (USD).</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            ProductCatalog catalog = new ProductCatalog();
            TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null)
            {
                return catalog;
            }
            using (JsonDocument document = JsonDocument.Parse(asset.text))
            {
                foreach (JsonElement product in document.RootElement.GetProperty("products").EnumerateArray())
                {
                    catalog.products.Add(new ProductCatalogItem
                    {
                        id = product.GetProperty("id").GetString(),
                        type = (ProductType)product.GetProperty("type").GetInt32(),
                        price = product.GetProperty("googlePrice").GetProperty("num").GetDecimal()
                    });
                }
            }
            return catalog;
        }

        internal ProductMetadata GetMetadata(string id)
        {
            ProductCatalogItem item = products.Find(product => product.id == id);
            decimal price = item == null ? 0m : item.price;
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), "USD", price);
        }
    }

    internal class ProductCatalogItem
    {
        internal string id;
        internal ProductType type;
        internal decimal price;
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            foreach (ProductCatalogItem product in catalog.products)
            {
                // Only id and type are added, while Unity's helper also passes each product's
                // store-specific IDs and payouts.
                builder.AddProduct(product.id, product.type);
            }
        }
    }
}
