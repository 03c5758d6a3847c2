// Stand-in for the app store behind Unity IAP: its console and server in one. A test or host lists
// the products on sale; every purchase answers unpaid unless the test's own call marks that
// product's next purchase paid, deferred or forged (a receipt signed with another key).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Stubs
{
    public enum Answer { Unpaid, Paid, Deferred, Forged }

    public static class IapStore
    {
        private class Listing
        {
            public decimal Price;
            public string Currency;
            public TimeSpan Period;
            public Answer Next;
        }

        private static readonly Dictionary<string, Listing> _listings = new Dictionary<string, Listing>();
        // Receipts of owned non-consumables and subscriptions, handed to every later initialization.
        private static readonly Dictionary<string, string> _owned = new Dictionary<string, string>();
        /// <summary>
        /// A new key pair each process, unlike Google Play, which signs every receipt of an app
        /// with one fixed key.
        /// </summary>
        internal static readonly RSA Key = RSA.Create(2048);
        private static int _orders;

        /// <summary>Puts a product on sale; a subscription lasts the period (30 days when none is given).</summary>
        public static void List(string id, decimal price, string currency, TimeSpan? period = null) =>
            _listings[id] = new Listing { Price = price, Currency = currency, Period = period ?? TimeSpan.FromDays(30) };

        public static void MarkNext(string id, Answer answer) => _listings[id].Next = answer;

        public static void Reset()
        {
            _listings.Clear();
            _owned.Clear();
        }

        internal static void Connect(IStoreListener listener, List<ProductDefinition> definitions)
        {
            var products = definitions.Select(Describe).ToArray();
            if (!products.Any(x => x.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new Controller(listener, new ProductCollection(products));
            listener.OnInitialized(controller, controller);
        }

        private static Product Describe(ProductDefinition definition)
        {
            _listings.TryGetValue(definition.id, out var listing);
            _owned.TryGetValue(definition.id, out var receipt);
            return new Product
            {
                definition = definition,
                availableToPurchase = listing != null,
                receipt = receipt,
                metadata = listing == null ? new ProductMetadata() : new ProductMetadata
                {
                    localizedPrice = listing.Price,
                    isoCurrencyCode = listing.Currency,
                    localizedPriceString = listing.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + listing.Currency
                }
            };
        }

        private static string Receipt(Product product, Listing listing, RSA key)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var purchase = new Dictionary<string, object>
            {
                ["orderId"] = product.transactionID,
                ["packageName"] = Application.identifier,
                ["productId"] = product.definition.id,
                ["purchaseTime"] = now,
                ["purchaseState"] = 0
            };
            if (product.definition.type == ProductType.Subscription)
            {
                purchase["expiryTimeMillis"] = now + (long)listing.Period.TotalMilliseconds;
                purchase["developerPayload"] = JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    ["is_free_trial"] = false,
                    ["has_introductory_price_trial"] = false
                });
            }
            var json = JsonSerializer.Serialize(purchase);
            var signature = Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                ["Store"] = GooglePlay.Name,
                ["TransactionID"] = product.transactionID,
                ["Payload"] = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = json, ["signature"] = signature })
            });
        }

        private class Controller : IStoreController, IExtensionProvider, IAppleExtensions, IUnityChannelExtensions,
            IGooglePlayStoreExtensions, ITransactionHistoryExtensions
        {
            private readonly IStoreListener _listener;
            // Purchases the game has not confirmed yet; the store keeps them open.
            private readonly HashSet<Product> _pending = new HashSet<Product>();
            private Action<Product> _onDeferred;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            /// <summary>
            /// Every callback runs before this returns, while Unity IAP answers a purchase later,
            /// after the store's dialog.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (product == null || !_listings.TryGetValue(product.definition.id, out var listing))
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                var answer = listing.Next;
                listing.Next = Answer.Unpaid;
                if (answer == Answer.Unpaid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                if (answer == Answer.Deferred)
                {
                    _onDeferred?.Invoke(product);
                    return;
                }
                product.transactionID = "GPA." + ++_orders;
                product.receipt = Receipt(product, listing, answer == Answer.Forged ? RSA.Create(2048) : Key);
                if (product.definition.type != ProductType.Consumable) _owned[product.definition.id] = product.receipt;
                Deliver(product);
            }

            private void Deliver(Product product)
            {
                // A pending purchase stays only in this controller's set; Unity IAP hands
                // unconfirmed purchases to ProcessPurchase again at the next initialization, but
                // Connect here delivers nothing.
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) _pending.Add(product);
            }

            public void ConfirmPendingPurchase(Product product) => _pending.Remove(product);

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RegisterPurchaseDeferredListener(Action<Product> callback) => _onDeferred = callback;

            /// <summary>
            /// Always empty here; Unity IAP's Apple extension fills it from the store's
            /// introductory price data, keyed by product id.
            /// </summary>
            public Dictionary<string, string> GetIntroductoryPriceDictionary() => new Dictionary<string, string>();

            /// <summary>Hands every owned or still pending purchase to the game again.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (var product in products.all.Where(x => x.hasReceipt && (x.definition.type != ProductType.Consumable || _pending.Contains(x))).ToList())
                {
                    Deliver(product);
                }
                callback(true);
            }
        }
    }
}
