/*
 * Connects game code to a store provider: it starts the store, turns each purchase request into a
 * pending callback keyed by market uid, and settles that callback when the store reports success,
 * failure or deferral. Buy and Subscribe register in _await and then call _store.Buy; the handlers
 * passed to _store.Initialize look up the pending entry, invoke it once and remove it. Initialize
 * must first report success through OnInitialize. Until it does, purchase requests answer
 * InternalError at once and price queries fall back to database values. Subscription details
 * fetched from the store are cached per subscription.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections.Generic;


namespace Acme.Market 
{
    public class MarketController : IMarketController
    {
        private readonly MarketUidsDataBase _uids;
        private readonly GoodsDataBase _goods;
        private readonly SubscriptionsDataBase _subscriptions;
        private readonly IStoreProvider _store;
        private readonly IValidationProvider _validationProvider;

        /// <summary>
        /// A HashSet, so registering the same delegate twice still notifies it only once per
        /// initialization result.
        /// </summary>
        private readonly HashSet<Action<bool>> _onInitialize;

        /// <summary>
        /// Holds at most one pending completion callback per market uid; every store outcome
        /// handler removes the entry after invoking it, so each request is answered once.
        /// </summary>
        private readonly Dictionary<MarketUid, Action<Response>> _await;
        /// <summary>
        /// Caches subscription details after the first successful store lookup; failed lookups are
        /// not stored and are retried on the next call.
        /// </summary>
        private readonly Dictionary<Subscription, SubscriptionInfo> _subInfo;
        private readonly Dictionary<string, Product> _restored;

        /// <summary>
        /// Set in the constructor, so it always refers to the most recently constructed controller.
        /// </summary>
        public static MarketController marketController = null;

        public event TakeSignature OnInventoryTake;

        private bool _isStoreInitialized;

        public MarketController(
            MarketUidsDataBase uids,
            GoodsDataBase goods,
            SubscriptionsDataBase subscriptions,
            IStoreProvider store,
            IValidationProvider validationProvider
        )
        {
            _uids = uids;
            _store = store;
            _goods = goods;
            _subscriptions = subscriptions;
            _validationProvider = validationProvider;

            _onInitialize = new HashSet<Action<bool>>();

            _subInfo = new Dictionary<Subscription, SubscriptionInfo>();
            _await = new Dictionary<MarketUid, Action<Response>>();
            _restored = new Dictionary<string, Product>();

            marketController = this;
        }

        public void Initialize()
        {
            D.Log("[Unity] MarketController: Initialize: Start Initialize:");

            if (_isStoreInitialized)
                return;

            // The flag stays false until the store calls OnInitialize; prices and purchases use
            // the offline paths in the meantime.
            _isStoreInitialized = false;

            _store.Initialize(
                OnInitialize,
                OnBought,
                OnBoughtFail,
                OnDeferred
            );
        }

        private void OnInitialize(bool success)
        {
            D.Log("[Unity] MarketController: OnInitialize: success = ", success);
            _isStoreInitialized = success;
            // Only listeners registered before the store answers are called; a listener added
            // later gets no replay of the result.
            foreach (var listener in _onInitialize)
            {
                listener.Invoke(success);
            }
        }

        public void ListenInitialize(Action<bool> onInitialize)
        {
            D.Log("[Unity] MarketController: ListenInitialize: ");
            _onInitialize.Add(onInitialize);
        }

        private void OnDeferred(MarketUid uid)
        {
            D.Log("[Unity] MarketController: OnDeferred: uid = ", uid.Uid);

            // Outcomes for uids with no pending request are ignored.
            if (!_await.ContainsKey(uid))
                return;

            D.Log("[Unity] MarketController: OnDeferred: Complete deferred purchase");
            _await[uid].Invoke(Response.Deferred);
            _await.Remove(uid);
        }

        private void OnBoughtFail(MarketUid uid)
        {
            D.Log("[Unity] MarketController: OnBoughtFail: uid = ", uid.Uid);

            if (!_await.ContainsKey(uid))
                return;

            D.Log("[Unity] MarketController: OnBoughtFail: Complete failed purchase");
            _await[uid].Invoke(Response.Failed);
            _await.Remove(uid);
        }

        private void OnBought(MarketUid uid, Product product)
        {
            D.Log("[Unity] MarketController: OnBought: uid = ", uid.Uid, ", product = ", product.definition.id, ", transactionId = ", product.transactionID);
            D.Log("[Unity] MarketController: OnBought: Editor: Contains in await uid = ", uid.Uid, " : ", (_await.ContainsKey(uid)));

            // A purchase with no pending request is neither reported nor passed to CompleteProduct
            // here.
            if(_await.ContainsKey(uid))
            {
                D.Log("[Unity] MarketController: OnBought: Editor complete");

                // Order matters: inventory listeners run first, then the caller's callback, then
                // the store is told the product is complete, and only then is the pending entry
                // dropped.
                if (OnInventoryTake != null)
                    OnInventoryTake(uid);
                _await[uid].Invoke(Response.Ok);
                _store.CompleteProduct(product);
                _await.Remove(uid);
            }
        }

        private void OnRestoreValidationComplete(Product product, ResponseJson response)
        {
            D.Log("[Unity] MarketController: OnRestoreValidationComplete: Validate complete: product = ", product.definition.id, ", IsResponseNotEmpty = ", response.IsResponseNotEmpty);

            if (response.IsResponseNotEmpty && response.IsPurchaseValid)
                D.Log("[Unity] MarketController: OnRestoreValidationComplete: Purchase id Valid: product = ", product.definition.id);

            // The entry is removed whatever the validation result, so a restored transaction is
            // handled once.
            _restored.Remove(product.transactionID);
        }

        private void OnBoughtCompleteValidation(Product product, ResponseJson response)
        {
            D.Log("[Unity] MarketController: OnBoughtCompleteValidation: ");

            // Indexes _await directly, so a pending entry for the product must exist; otherwise
            // the dictionary throws. Mapping: an empty response gives InternalError, a non-empty
            // but invalid one gives ValidationFail, and a valid one gives Ok.
            var uid = _uids.ByProduct(product.definition.id);
            _await[uid].Invoke(
                !response.IsResponseNotEmpty
                    ? Response.InternalError
                    : !response.IsPurchaseValid
                        ? Response.ValidationFail
                        : Response.Ok);
            _await.Remove(uid);
        }

        public void Buy(string uid, Action<Goods, Response> onComplete)
        {
            UnityEngine.Debug.LogError("----MarketController_Buy----");

            // First throws if no goods entry has this uid, so callers must pass a known uid.
            Goods goods = _goods.All.First(x => x.Uid == uid);
            Buy(goods, onComplete);
        }

        public void Buy(Goods goods, Action<Goods, Response> onComplete)
        {
            UnityEngine.Debug.LogError("----MarketController_Buy11----");

            D.Log("[Unity] MarketController: Buy: isInit = ", _isStoreInitialized, ", canBuy = ", CanBuy(goods));
            
            // CanBuy currently returns true, so only the initialization flag can reject a request
            // here; in that case the callback runs synchronously.
            if (!_isStoreInitialized || !CanBuy(goods))
            {
                UnityEngine.Debug.LogError("----MarketController_Buy12----");

                onComplete(goods, Response.InternalError);
                return;
            }

            var marketUid = _uids.Get(goods.Uid);

            // A newer request for the same product replaces the older one, so the earlier caller's
            // callback is never invoked.
            if (_await.ContainsKey(marketUid))
            {
                UnityEngine.Debug.LogError("----MarketController_Buy13----");

                _await.Remove(marketUid);
            }

            // The goods object is captured, so the callback reports the same instance that was
            // requested even though _await is keyed only by market uid.
            _await.Add(marketUid, (res) =>
            {
                UnityEngine.Debug.LogError("----MarketController_Buy14----");

                onComplete(goods, res);
                return;
            });
            _store.Buy(marketUid);

            UnityEngine.Debug.LogError("----MarketController_Buy15----");

        }

        public void Subscribe(string uid, Action<Subscription, Response> onComplete)
        {
            // First throws if the uid is not in the subscriptions database.
            Subscription subscription = _subscriptions.All.First(x => x.Uid == uid);
            Subscribe(subscription, onComplete);
        }

        public void Subscribe(Subscription subscription, Action<Subscription, Response> onComplete)
        {
            D.Log("[Unity] MarketController: Subscribe: isInit = ", _isStoreInitialized, ", canBuy = ", CanBuy(subscription));

            if (!_isStoreInitialized || !CanBuy(subscription))
            {
                onComplete(subscription, Response.InternalError);
                return;
            }

            var marketUid = _uids.Get(subscription.Uid);

            // Unlike Buy, this does not remove an existing entry first, so Dictionary.Add throws
            // while a request for the same uid is still pending.
            _await.Add(marketUid, (res) =>
            {
                onComplete(subscription, res);
                return;
            });

            _store.Buy(marketUid);
        }

        public bool CanBuy(Goods goods) => true;

        public bool CanBuy(Subscription subscription) => true;

        public void Restore()
        {
            D.Log("[Unity] MarketController: Restore: Start Restore, isInit = ", _isStoreInitialized);

            if (!_isStoreInitialized)
                return;

            // The result passed to the callback is discarded; restored purchases come back through
            // the handlers registered in Initialize.
            _store.Restore((b) => { });
        }

        public string Price(string uid)
        {
            UnityEngine.Debug.LogError("----Price_uid----："+_uids.Get(uid).Price.ToString(CultureInfo.InvariantCulture));

            if(_isStoreInitialized)
            {
                return _store.GetMetaData(_uids.Get(uid)).localizedPriceString;
            }
            else
            {
                // The offline fallback formats the database price with the invariant culture and
                // appends a fixed currency sign, so a price of 4.5 gives "4.5 ￥" regardless of
                // device locale.
                return _uids.Get(uid).Price.ToString(CultureInfo.InvariantCulture)+(" ￥");
            }
        }

        public string Price(Goods goods)
        {
            UnityEngine.Debug.LogError("----Price_goods----"+goods);

            if(_isStoreInitialized)
            {
                return _store.GetMetaData(_uids.Get(goods.Uid)).localizedPriceString;
            }
            else
            {
                return goods.Price.ToString(CultureInfo.InvariantCulture)+(" ￥");
            }
        }
        
        public string Price(Subscription sub)
        {
             UnityEngine.Debug.LogError("----Price_sub----："+sub.Price.ToString(CultureInfo.InvariantCulture));

            if(_isStoreInitialized)
            {
                return _store.GetMetaData(_uids.Get(sub.Uid)).localizedPriceString;
            }
            else
            {
                return sub.Price.ToString(CultureInfo.InvariantCulture)+(" ￥");
            }
        }

        public string CurrencyCode(Goods goods)
        {
            if(_isStoreInitialized)
            {
                // Online this returns the store's ISO code, such as "USD", while offline it
                // returns a symbol, so callers get different kinds of string depending on
                // initialization.
                return  _store.GetMetaData(_uids.Get(goods.Uid)).isoCurrencyCode;
            }
            else
            {
                return "￥";
            }
        }

        public string CurrencyCode(Subscription sub)
        {
            if(_isStoreInitialized)
            {
                return  _store.GetMetaData(_uids.Get(sub.Uid)).isoCurrencyCode;
            }
            else
            {
                return "￥";
            }
        }

        public string LocalizedCurrency( Goods goods )
        {
            if(_isStoreInitialized)
            {
                // Removes digits, dots, commas and whitespace from the store's localized string
                // and keeps the rest as the currency marker, for example "$1,299.00" becomes "$".
                return Regex.Replace(  _store.GetMetaData(_uids.Get(goods.Uid)).localizedPriceString,  @"[\d\.\,\s]",  string.Empty );
            }
            else
            {
                return "￥";
            }
        }

        public string LocalizedCurrency( Subscription sub )
        {
            if(_isStoreInitialized)
            {
                return Regex.Replace(  _store.GetMetaData(_uids.Get(sub.Uid)).localizedPriceString,  @"[\d\.\,\s]",  string.Empty );
            }
            else
            {
                return "￥";
            }
        }

        public decimal PriceDecimal(Goods goods)
        {
            if(_isStoreInitialized)
            {
                return _store.GetMetaData(_uids.Get(goods.Uid)).localizedPrice;
            }
            else
            {
                return (decimal)goods.Price;
            }
        }

        public decimal PriceDecimal(Subscription sub)
        {
            if(_isStoreInitialized)
            {
                return _store.GetMetaData(_uids.Get(sub.Uid)).localizedPrice;
            }
            else
            {
                // Unlike the goods overload, the offline answer is zero instead of the database
                // price.
                return decimal.Zero;
            }
        }

        public SubscriptionInfo GetSubscriptionData(
            string uid,
            Action<Subscription, Response> onComplete = null
        )
        {
            var subscription = _subscriptions.Get(uid);

            return GetSubscriptionData(subscription, onComplete);
        }

        public SubscriptionInfo GetSubscriptionData(
            Subscription subscription,
            Action<Subscription, Response> onComplete
        )
        {
            D.Log("[Unity] MarketController: GetSubscriptionData: Start isInit = ", _isStoreInitialized);

            if (!_isStoreInitialized)
            {
                onComplete?.Invoke(subscription, Response.InternalError);
                return null;
            }

            D.Log("[Unity] MarketController: GetSubscriptionData: Contains uid = ", subscription.Uid, " : ", _subInfo.ContainsKey(subscription));

            // On a cache hit the callback is not invoked; only uncached lookups report a Response.
            if(_subInfo.ContainsKey(subscription))
            {
                return _subInfo[subscription];
            }

            // The store fills product through the out parameter; a missing product counts as a
            // failure even if info was returned.
            var info = _store.GetSubscriptionData(_uids.Get(subscription.Uid), out Product product);

            D.Log("[Unity] MarketController: GetSubscriptionData: Info == null : ", info == null, ", product == null : ", product == null);

            if (info == null || product == null)
            {
                onComplete?.Invoke(subscription, Response.InternalError);
                return null;
            }

            D.Log("[Unity] MarketController: GetSubscriptionData: Start validation");

            _subInfo.Add(subscription, info);
            onComplete?.Invoke(subscription, Response.Ok);
            return info;
        }

        public bool IsSubscriptionEnabled(
            string uid,
            Action<Subscription, Response> onComplete = null
        )
        {
            var subscription = _subscriptions.Get(uid);
            return IsSubscriptionEnabled(subscription, onComplete);
        }

        public bool IsSubscriptionEnabled(
            Subscription subscription,
            Action<Subscription, Response> onComplete
        )
        {
            SubscriptionInfo info = GetSubscriptionData(subscription, onComplete);

            // Enabled means the store reports subscribed as True and expired as anything other
            // than True, so an unsupported expiry check does not disable the subscription. A null
            // info from any failure path yields false.
            bool result = info != null && info.isSubscribed() == Result.True && info.isExpired() != Result.True;

            D.Log("[Unity] MarketController: IsSubscriptionEnabled: sub = ", subscription.Uid, " result = ", result);

            return result;
        }

        public Goods GetGoods(string sUid)
        {
            // Resolves the string through the market uid table first and then looks up goods by
            // that entry's Uid.
            var uid = _uids.Get(sUid);
            return _goods.Get(uid.Uid);
        }
    }
}
