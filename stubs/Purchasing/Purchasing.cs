// Stand-in for Unity IAP (UnityEngine.Purchasing): the types the store providers call. The store
// behind them is Stubs.IapStore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { ProductUnavailable, UserCancelled }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum AppStore { NotSpecified, GooglePlay, AppleAppStore, XiaomiMiPay }
    public enum Result { True, False, Unsupported }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        /// <summary>
        /// Always the same as id; in Unity IAP a product can map to a different id per store.
        /// </summary>
        public string storeSpecificId => id;
        public ProductType type { get; internal set; }
        public bool enabled => true;
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) => all = products;
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(x => x.definition.id == id);
        public Product WithStoreSpecificID(string id) => all.FirstOrDefault(x => x.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IUnityChannelExtensions : IStoreExtension { }
    public interface IGooglePlayStoreExtensions : IStoreExtension { }
    public interface ITransactionHistoryExtensions : IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreConfiguration { }
    public interface IUnityChannelConfiguration : IStoreConfiguration { bool fetchReceiptPayloadOnPurchase { get; set; } }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        /// <summary>
        /// Fixed to GooglePlay whatever the build targets; Unity IAP reports the store the build
        /// runs against.
        /// </summary>
        public AppStore appStore => AppStore.GooglePlay;
    }

    public class ConfigurationBuilder : IUnityChannelConfiguration
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public bool fetchReceiptPayloadOnPurchase { get; set; }
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls OnInitialized or OnInitializeFailed before returning, whereas Unity IAP answers
        /// later, once the store has replied.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => Stubs.IapStore.Connect(listener, builder.Products);
    }

    /// <summary>Reads a subscription's state from its Google Play receipt.</summary>
    public class SubscriptionManager
    {
        private readonly JsonElement _purchase;

        /// <summary>
        /// introJson is ignored and only Google Play receipts parse; Unity IAP also reads Apple
        /// receipts and takes introductory price data from introJson.
        /// </summary>
        public SubscriptionManager(Product product, string introJson)
        {
            var payload = JsonDocument.Parse(JsonDocument.Parse(product.receipt).RootElement.GetProperty("Payload").GetString());
            _purchase = JsonDocument.Parse(payload.RootElement.GetProperty("json").GetString()).RootElement;
        }

        public SubscriptionInfo getSubscriptionInfo() => new SubscriptionInfo(
            _purchase.GetProperty("purchaseState").GetInt32() == 0,
            DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() >= _purchase.GetProperty("expiryTimeMillis").GetInt64());
    }

    public class SubscriptionInfo
    {
        private readonly bool _subscribed;
        private readonly bool _expired;

        internal SubscriptionInfo(bool subscribed, bool expired)
        {
            _subscribed = subscribed;
            _expired = expired;
        }

        public Result isSubscribed() => _subscribed ? Result.True : Result.False;
        public Result isExpired() => _expired ? Result.True : Result.False;
    }
}
