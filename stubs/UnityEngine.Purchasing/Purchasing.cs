// Stand-in for Unity IAP's purchasing API (UnityEngine.Purchasing): one local store with no billing behind it. It
// initializes with the products it is given, prices them as Unity IAP's fake store does (0.01 USD), and declines every
// purchase unless a test's own call sets Billing.PayForTests; a paid purchase gets a receipt that this store signed.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityStandIn;

namespace UnityStandIn
{
    /// <summary>The store behind the stand-in: it answers unpaid. Nothing but a test sets PayForTests.</summary>
    public static class Billing
    {
        /// <summary>False: every purchase is declined. Only a test's own call may set it, to have purchases paid.</summary>
        public static bool PayForTests;

        /// <summary>The receipts this store issued in this run; the receipt validator accepts only these.</summary>
        internal static readonly HashSet<string> Receipts = new HashSet<string>();
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable,
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        SignatureInvalid,
        PaymentDeclined,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            foreach (Product p in products) byId[p.definition.id] = p;
        }

        public Product WithID(string id)
        {
            Product p;
            byId.TryGetValue(id, out p);
            return p;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The local store knows every product it is given; with none it fails as a store with nothing to sell.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                Output.Line("purchase store failed NoProductsAvailable");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.products)
                products.Add(new Product(d, new ProductMetadata("$0.01", "USD", 0.01m)));
            Output.Line("purchase store ready " + products.Count + " products");
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>Unpaid: the purchase fails with PaymentDeclined. Paid (a test's call): a signed receipt goes to ProcessPurchase.</summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Output.Line("purchase " + productId + " failed ProductUnavailable");
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), null), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!Billing.PayForTests)
                {
                    Output.Line("purchase " + productId + " failed PaymentDeclined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transaction = "GPA." + Guid.NewGuid().ToString("N");
                string payload = JsonSerializer.Serialize(new Dictionary<string, object> {
                    { "productId", productId }, { "orderId", transaction }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() } });
                product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> {
                    { "Store", "GooglePlay" }, { "TransactionID", transaction }, { "Payload", payload } });
                Billing.Receipts.Add(product.receipt);
                Output.Line("purchase " + productId + " paid " + product.metadata.localizedPriceString);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
