// Stand-in for the Unity engine's in-app purchasing (UnityEngine.Purchasing, UnityEngine.Purchasing.Security):
// written from the project's callers. There is no store here: it answers unpaid. Initialisation fails
// (PurchasingUnavailable) and a purchase fails, unless a test sets the public test hooks on UnityPurchasing.
// The Obfuscator does no decoding work.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        ExistingPurchasePending = 1,
        ProductUnavailable,
        PaymentDeclined = 5
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public bool enabled { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId ?? id;
            this.type = type;
            enabled = true;
        }

        public ProductDefinition(string id, ProductType type) : this(id, null, type)
        {
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public ProductMetadata() : this("", "", "", "", 0m)
        {
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products;

        internal ProductCollection(List<Product> products)
        {
            m_products = products;
        }

        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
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
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IPurchasingModule
    {
    }

    public enum AppStore
    {
        NotSpecified
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public AppStore appStore { get; private set; }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule { appStore = AppStore.NotSpecified };
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        /// <summary>
        /// The purchasing modules are ignored here, unlike Unity, where they supply the store that
        /// the configuration is built for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store-specific IDs are ignored, and each product's store id is its own id,
            // unlike Unity, which keeps the given IDs for each store.
            m_products.RemoveAll(p => p.id == id);
            m_products.Add(new ProductDefinition(id, type));
            return this;
        }

        internal List<ProductDefinition> Definitions
        {
            get { return m_products; }
        }
    }

    public static class UnityPurchasing
    {
        // ---- Test hooks (not in the engine's API). Only tests set them; by default there is no store. ----

        // When true, Initialize succeeds with the configured products (no prices: the price strings are empty).
        public static bool TestStoreAvailable;

        // Decides whether a purchase of the given product id is paid; unset or false: the purchase fails.
        public static Func<string, bool> TestApprovePurchase;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener's callbacks run at once, inside this call, unlike Unity, which reports
            // the outcome of initialisation later and asynchronously, after the store answers.
            if (listener == null)
                return;
            if (!TestStoreAvailable)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            var products = new List<Product>();
            foreach (ProductDefinition d in builder.Definitions)
                products.Add(new Product(d, new ProductMetadata()));
            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new StandInStoreController(listener, new ProductCollection(products));
            listener.OnInitialized(controller, controller);
        }
    }

    class StandInStoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener m_listener;
        readonly HashSet<string> m_pending = new HashSet<string>();

        public ProductCollection products { get; private set; }

        public StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            m_listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(products.WithID(productId), null);
        }

        public void InitiatePurchase(Product product, string payload)
        {
            // Each outcome reaches the listener synchronously, inside InitiatePurchase, unlike
            // Unity, where OnPurchaseFailed or ProcessPurchase arrives later from the store.
            if (product == null || !product.availableToPurchase)
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            string id = product.definition.id;
            if (m_pending.Contains(id))
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            Func<string, bool> approve = UnityPurchasing.TestApprovePurchase;
            if (approve == null || !approve(id))
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            // The receipt has the unified-receipt keys Store, TransactionID and Payload, but its
            // payload is empty, unlike Unity, which puts the store's own receipt data there.
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
            if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                m_pending.Add(id);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        // The stand-in holds no receipt-checking work: it does not decode anything and gives back no data.
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return new byte[0];
        }
    }
}
