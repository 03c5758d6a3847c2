using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Acme.Analytics;
using Acme.Merchant;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Product = UnityEngine.Purchasing.Product;

#if UNITY_IOS
using UnityEngine.Purchasing.Extension;
#endif

namespace Acme.Market 
{
    public class UnityIapProvider : IStoreListener, IMarketProvider
    {
    	private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;

        private readonly GoodsDataBase _goods;
        private readonly SubscriptionsDataBase _subscribtions;
        private readonly MerchantInventory _inventory;
        private readonly MarketUidsDataBase _uids;
        private readonly AnalyticsManager _analytics;

        private  Action<MarketUid> _onCompleteGoods;
        private  Action<MarketUid> _onCompleteSubscribtion;

        private readonly List<MarketUid> _awaitGoods = new List<MarketUid>();
        private readonly List<MarketUid> _awaitSubscribtions = new List<MarketUid>();

        private  Action _onReturn;
        private  Action _onFail;

        public UnityIapProvider(
            MarketUidsDataBase uids,
            GoodsDataBase goods,
            SubscriptionsDataBase subscribtions,
            AnalyticsManager analytics,
            MerchantInventory inventory
        )
        {
            _uids = uids;
            _goods = goods;
            _subscribtions = subscribtions;
            _inventory = inventory;
            _analytics = analytics;
        }

        public void Listen(Action<MarketUid> onGoods, Action<MarketUid> onSubscribtion)
        {
            _onCompleteGoods = onGoods;
            _onCompleteSubscribtion = onSubscribtion;
        }

        public void Unlisten()
        {
            _onCompleteGoods = null;
            _onCompleteSubscribtion = null;
        }

        public void Initialize() {

            if (IsInitialized)
                return;

            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            var purchaseables = _goods.All
                .ToList()
                .FindAll(x => x.Price > 0);

            foreach (var goods in purchaseables)
            {
                var uid = _uids.Get(goods.Uid);

                if (uid == null)
                    continue;

                builder.AddProduct(uid.PlatformUid, goods.Consumable ? ProductType.Consumable : ProductType.NonConsumable);
            }

            foreach (var subscribe in _subscribtions.All)
            {
                builder.AddProduct(_uids.Get(subscribe.Uid).PlatformUid, ProductType.Subscription);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _storeExtensionProvider = extensions;

            foreach(var item in controller.products.all)
            {
                if(item.definition.type == ProductType.NonConsumable)
                {
                    var uid = _uids.ByProduct(item.definition.id);

                    var product = _inventory.Find(uid.Uid);
                    _inventory.Set(product, _inventory.Has(product) ? 1 : (item.hasReceipt ? 1 : 0));
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            D.Error("IAP Error: ", error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var uid = args.purchasedProduct.definition.id;

#if UNITY_ANDROID && !UNITY_EDITOR
            if (!Validate(args))
            {
                _onReturn?.Invoke();
                _onFail?.Invoke();
                return PurchaseProcessingResult.Complete;
            }
#endif

            foreach(var awaiter in _awaitGoods) 
            {
                if(awaiter.PlatformUid != uid)
                    continue;

                _onCompleteGoods?.Invoke(awaiter);
                _awaitGoods.Remove(awaiter);

                SendAnalytics(awaiter, args);

            
                _storeController.ConfirmPendingPurchase(args.purchasedProduct);

                _onReturn?.Invoke();

                return PurchaseProcessingResult.Complete;

            }

            foreach(var awaiter in _awaitSubscribtions) 
            {
                if(awaiter.PlatformUid != uid)
                    continue;

                _onCompleteSubscribtion?.Invoke(awaiter);
                _awaitSubscribtions.Remove(awaiter);

                SendAnalytics(awaiter, args);

                _onReturn?.Invoke();

                return PurchaseProcessingResult.Complete;
            }

            var uid_again = _uids.All.FirstOrDefault(x => x.PlatformUid == uid);

            if (uid_again != null)
            {
                _onCompleteGoods?.Invoke(uid_again);
                SendAnalytics(uid_again, args);

                _onReturn?.Invoke();

                return PurchaseProcessingResult.Complete;
            }
            else
            {
                UnityEngine.Debug.LogError("No marketuid for \"" + uid + "\"");
                _onReturn?.Invoke();
                return PurchaseProcessingResult.Pending;
            }
        }

        private void SendAnalytics(MarketUid uid, PurchaseEventArgs args)
        {
            var good = _goods.Get(uid.Uid);
            var purchaseEvent = $"{{" +
                                     $"\"name\":\"{good?.Uid}\"," +
                                     $"\"item\":\"{uid.PlatformUid}\"," +
                                     $"\"quantity\":\"{good?.Reward[0].Amount}\"," +
                                     $"\"cost\":\"{args.purchasedProduct.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture)}\"" +
                                     $"}}";

             var additionalParameters = new Dictionary<string, object>
             {
                 {  "af_currency", CurencyCode(uid) },
                 {  "af_revenue", PriceDecimal(uid) },
                 {  "af_quantity", "1" }
             };

             _analytics.Event("af_purchase_" + CurencyCode(uid) + "_" + Price(uid), additionalParameters);
        }

        private bool Validate(PurchaseEventArgs args)
        {
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), null, Application.identifier);
            try
            {
                IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
                UnityEngine.Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    UnityEngine.Debug.Log(productReceipt.productID);
                    UnityEngine.Debug.Log(productReceipt.purchaseDate);
                    UnityEngine.Debug.Log(productReceipt.transactionID);
                }
            }
            catch (IAPSecurityException ex)
            {
                UnityEngine.Debug.LogError("Invalid receipt, not unlocking content");
                UnityEngine.Debug.LogError(ex.Message);
                return false;
            }
            return true;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            _onReturn?.Invoke();
            _onFail?.Invoke();
        }

        private bool IsInitialized
        {
            get { return _storeController != null && _storeExtensionProvider != null; }
        }

        public void Buy(MarketUid uid, Action onReturn, Action onFail = null)
        {
            if (IsInitialized)
            {
                _onFail = onFail;
                _awaitGoods.Add(uid);
                Product product = _storeController.products.WithID(uid.PlatformUid);
                if (product != null && product.availableToPurchase)
                {
                    _onReturn = onReturn;
                    _storeController.InitiatePurchase(product);
                }
                else
                {
                    onFail?.Invoke();
                }
            }
            else
            {
                onFail?.Invoke();
            }
        }

        public void Subscribe(MarketUid uid)
        {
            if (!IsInitialized)
                return;

            _awaitSubscribtions.Add(uid);
            Product product = _storeController.products.WithID(uid.PlatformUid);
            _storeController.InitiatePurchase(product);
        }

        public void Restore()
        {
            if (!IsInitialized)
            {
                UnityEngine.Debug.LogError("RestorePurchases FAIL. Not initialized.");
                return;
            }
        }

        public string Price(MarketUid uid)
        {
            if (IsInitialized)
            {
                if (uid.Price <= 0)
                    return "0";

                var item = _storeController.products.WithStoreSpecificID(uid.PlatformUid);
                return item.metadata.localizedPriceString;
            }
            return ("￥") + uid.Price;
        }

        public decimal PriceDecimal(MarketUid uid)
        {
            if (IsInitialized)
            {
                if (uid.Price <= 0)
                    return 0;

                var item = _storeController.products.WithStoreSpecificID(uid.PlatformUid);
                return item.metadata.localizedPrice;
            }
            return (decimal)uid.Price;
        }

        public string CurencyCode(MarketUid uid) {
            if (IsInitialized)
            {
                if (uid.Price <= 0)
                    return "￥";

                var item = _storeController.products.WithStoreSpecificID(uid.PlatformUid);
	    	return  item.metadata.isoCurrencyCode;
            }

            return "￥";
        }


        [Serializable]
        public class JsonReceipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }

        [Serializable]
        public class JsonPayload
        {
            public string PurchaseToken;
        }
    }
}
