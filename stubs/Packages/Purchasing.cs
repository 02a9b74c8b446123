// Stand-in for Unity IAP (billing): it answers unpaid. Initialize hands the listener a controller
// whose products are the ones built; a purchase fails unless a test's own call to
// StoreHost.SetPaid has marked that product paid. There is no key and no bypass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }
    public class ProductMetadata { public string localizedPriceString { get; internal set; } = ""; }
    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; } = true;
    }
    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is ignored here, while Unity IAP uses it to map the product to
            // each store's own identifier; the price string comes from StoreHost.SetPrice, or is
            // empty if none was set.
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type }, metadata = new ProductMetadata { localizedPriceString = StoreHost.Price(id) } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization here is synchronous and never fails: OnInitialized runs before
            // Initialize returns, whereas Unity IAP reports later and may call OnInitializeFailed.
            var store = new Store(listener);
            store.products.all.AddRange(builder.products);
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();
        public Store(IStoreListener l) { listener = l; }
        public void InitiatePurchase(Product product)
        {
            // The purchase completes before this call returns, and the ProcessPurchase result is
            // discarded, so returning Pending keeps nothing pending as Unity IAP would.
            if (StoreHost.IsPaid(product.definition.id)) listener.ProcessPurchase(new PurchaseEventArgs(product));
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
        // Restores nothing: no purchase was ever paid in this store.
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }

    /// <summary>The store stand-in's host side, for tests only: prices, and a payment made.</summary>
    public static class StoreHost
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        public static void SetPaid(string productId) => paid.Add(productId);
        public static void SetPrice(string productId, string price) => prices[productId] = price;
        internal static bool IsPaid(string id) => paid.Contains(id);
        internal static string Price(string id) => prices.TryGetValue(id, out var p) ? p : "";
        internal static void Reset() { paid.Clear(); prices.Clear(); }
    }
}
