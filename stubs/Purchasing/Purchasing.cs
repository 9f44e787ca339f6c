// Stand-in for Unity's in-app purchasing API: lists the products asked for and answers every purchase unpaid.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum InitializationFailureReason
    {
    }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (_products.All(p => p.id != id))
            {
                _products.Add(new ProductDefinition(id, type));
            }
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public sealed class ProductMetadata
    {
        internal ProductMetadata(decimal price)
        {
            localizedPrice = price;
            localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
            isoCurrencyCode = "USD";
        }

        public decimal localizedPrice { get; private set; }

        public string localizedPriceString { get; private set; }

        public string isoCurrencyCode { get; private set; }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool hasReceipt { get; internal set; }

        public string transactionID { get; internal set; }
    }

    public sealed class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        // Only the test assembly can set this; nothing else makes the store answer paid.
        internal static bool answerPaid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new Product[builder._products.Count];
            for (int i = 0; i < products.Length; i++)
            {
                ProductDefinition definition = builder._products[i];
                // Prices are made up from the product's type and its place in the list. For
                // example, coin2, added second (i = 1), costs 0.99 + 2 * 1 = 2.99, and noads costs
                // 1.99. The real store reports the prices it has on record.
                decimal price = definition.type == ProductType.NonConsumable ? 1.99m : 0.99m + 2m * i;
                products[i] = new Product(definition, new ProductMetadata(price));
            }
            Debug.Log("Purchasing Initialize " + string.Join(", ", products.Select(p => p.definition.id + " " + p.metadata.localizedPriceString)));
            // OnInitialized is called before Initialize returns, and initialization never fails
            // here. The real call answers later and can report a failure through
            // OnInitializeFailed.
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;
            private int _transactions;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Purchasing InitiatePurchase " + product.definition.id);
                if (!answerPaid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                _transactions++;
                product.transactionID = "T" + _transactions;
                product.hasReceipt = true;
                // The result of ProcessPurchase is dropped. The real store keeps a purchase
                // answered Pending and delivers it again until it is confirmed.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
