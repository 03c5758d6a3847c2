/*
 * Adapts Unity IAP to the market layer. Initialize stores four callbacks, registers every priced
 * Goods entry and every subscription under its store id for the current platform, then starts
 * Unity IAP; the result comes back through OnInitialized or OnInitializeFailed. Store lookups,
 * purchases and confirmations use the controller kept by OnInitialized, so they work only after it
 * has run. A validated purchase is reported through the bought callback and left pending until
 * CompleteProduct confirms it. Failures, deferrals and store ids are mapped back to MarketUid
 * entries through MarketUidsDataBase. In this file Product is Unity IAP's Product type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Market;
using Tools;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Extensions.InApps.Providers.UnityIap
{
    public class UnityInappProvider : IStoreProvider, IStoreListener
    {
        private IStoreController _storeController;
        private IAppleExtensions _appleExtensions;
        private IUnityChannelExtensions _unityChannelExtensions;
        private IGooglePlayStoreExtensions _googlePlayStoreExtensions;
        private ITransactionHistoryExtensions _transactionHistoryExtensions;

        /// <summary>
        /// Set in Initialize from the running platform and the store the module chose;
        /// ProcessPurchase uses them to decide whether receipts are validated.
        /// </summary>
        private bool m_IsUnityChannelSelected;
        private bool m_IsGooglePlayStoreSelected;
        /// <summary>
        /// Passed to the Unity Channel configuration, and also needed together with the Unity
        /// Channel flag for validation in ProcessPurchase.
        /// </summary>
        private bool m_FetchReceiptPayloadOnPurchase;
        
        private UnityEngine.Purchasing.Security.CrossPlatformValidator validator;
        /// <summary>
        /// Apple introductory price data keyed by store-specific id, cached in OnInitialized and
        /// used to build SubscriptionManager instances.
        /// </summary>
        private Dictionary<string, string> _introductoryInfoDict = null;

        private readonly GoodsDataBase _goodsDataBase;
        private readonly SubscriptionsDataBase _subscriptionsDataBase;
        private readonly MarketUidsDataBase _marketUidsDataBase;

        private Action<bool> _onInitialize;
        /// <summary>
        /// Supplied by Initialize and invoked from Unity IAP callbacks, so they must be set before
        /// UnityPurchasing.Initialize runs.
        /// </summary>
        private Action<MarketUid, Product> _onBought;
        private Action<MarketUid> _onBoughtFail;
        private Action<MarketUid> _onDeferred;

        public UnityInappProvider(GoodsDataBase goodsDataBase, SubscriptionsDataBase subscriptionsDataBase,
            MarketUidsDataBase marketUidsDataBase)
        {
            _goodsDataBase = goodsDataBase;
            _subscriptionsDataBase = subscriptionsDataBase;
            _marketUidsDataBase = marketUidsDataBase;
        }

        public void Initialize(Action<bool> onInitialize, Action<MarketUid, Product> onBought,
            Action<MarketUid> onBoughtFail, Action<MarketUid> onDeferred)
        {
            D.Log("[Unity] UnityInappProvider: Initialize");
            _onBought = onBought;
            _onBoughtFail = onBoughtFail;
            _onInitialize = onInitialize;
            _onDeferred = onDeferred;
            
            var module = StandardPurchasingModule.Instance();

            // Affects only Unity's simulated store, which is used where no real store is
            // available.
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            
            var builder = ConfigurationBuilder.Instance(module);
            

            m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android &&
                                          module.appStore == AppStore.GooglePlay;
            m_IsUnityChannelSelected = Application.platform == RuntimePlatform.Android &&
                                       module.appStore == AppStore.XiaomiMiPay;
            
            
            var ucConfig = builder.Configure<IUnityChannelConfiguration>();
            ucConfig.fetchReceiptPayloadOnPurchase = m_FetchReceiptPayloadOnPurchase;
            
            // Goods priced at 0 or below are not registered with the store. The store id comes
            // from the MarketUidsDataBase entry with the same uid, using its id for the current
            // platform.
            foreach (var goods in _goodsDataBase.All.ToList().FindAll(x => x.Price > 0))
            {
                builder.AddProduct(_marketUidsDataBase.Get(goods.Uid).PlatformUid,
                    goods.Consumable ? ProductType.Consumable : ProductType.NonConsumable);
            }

            // Every subscription is registered, with no price filter.
            foreach (var subscription in _subscriptionsDataBase.All)
            {
                builder.AddProduct(_marketUidsDataBase.Get(subscription.Uid).PlatformUid,
                    ProductType.Subscription);
            }

            // This call is asynchronous: Unity IAP reports back by calling OnInitialized or
            // OnInitializeFailed on this listener.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            D.Log("[Unity] UnityInappProvider: OnInitialized");
            _storeController = controller;

            _appleExtensions = extensions.GetExtension<IAppleExtensions>();
            _unityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();
            _transactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
            _googlePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();

            // Sends Apple deferred purchases to OnDeferred, which reports them as deferred rather
            // than bought or failed.
            _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

            _introductoryInfoDict = _appleExtensions.GetIntroductoryPriceDictionary();

            // Receipts are checked locally against the store key data from the tangle classes and
            // the application identifier.
            validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(
                UnityEngine.Purchasing.Security.GooglePlayTangle.Data(),
                UnityEngine.Purchasing.Security.AppleTangle.Data(),
                UnityEngine.Purchasing.Security.UnityChannelTangle.Data(),
                Application.identifier);
            
            // The controller and extensions are stored before this callback, so the caller can use
            // Buy or GetMetaData from inside it.
            _onInitialize(true);
        }

        public ProductMetadata GetMetaData(MarketUid uid)
        {
            var item = _storeController.products.WithStoreSpecificID(uid.PlatformUid);
            // Null when the store has no product with this platform id.
            return item is null ? null : item.metadata;
        }

        public void Buy(MarketUid uid)
        {
            D.Log("[Unity] UnityInappProvider: StartBuy ", uid.PlatformUid);
            var product = _storeController.products.WithStoreSpecificID(uid.PlatformUid);
            // The outcome arrives later through ProcessPurchase, OnPurchaseFailed or OnDeferred.
            _storeController.InitiatePurchase(product);
        }

        public bool CanBuy(MarketUid uid)
        {
            var item = _storeController.products.WithStoreSpecificID(uid.PlatformUid);
            // False when the store product is unknown, is not available, or already holds a
            // receipt.
            return item is not null && (item.availableToPurchase && item.hasReceipt == false);
        }

        public void Restore(Action<bool> onRestoreComplete)
        {
            D.Log("[Unity] UnityInappProvider: StartRestore");
            // When the Apple extensions are absent, it returns without ever calling
            // onRestoreComplete.
            if (_appleExtensions is null) return;
            _appleExtensions.RestoreTransactions(onRestoreComplete);
        }

        public void CompleteProduct(Product product)
        {
            D.Log("[Unity] UnityInappProvider: CompleteProduct");
            // Confirms a purchase that ProcessPurchase left Pending; until then Unity IAP keeps it
            // pending.
            _storeController.ConfirmPendingPurchase(product);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            D.Log("[Unity] UnityInappProvider: OnInitializeFailed: error = ", error);
            // The caller gets only the failure flag; the reason is just logged.
            _onInitialize(false);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs)
        {
            // Maps the purchased store id back to a MarketUid by matching each entry's id for the
            // current platform.
            var marketUId = _marketUidsDataBase.ByProduct(purchaseEventArgs.purchasedProduct.definition.id);
            D.Log("[Unity] UnityInappProvider: ProcessPurchase. ",
                "Start ", marketUId.Uid,
                " productId = ", purchaseEventArgs.purchasedProduct.definition.id,
                " transactionID = ", purchaseEventArgs.purchasedProduct.transactionID,
                " availableToPurchase = ", purchaseEventArgs.purchasedProduct.availableToPurchase,
                " type = ", purchaseEventArgs.purchasedProduct.definition.type,
                " receipt = ", purchaseEventArgs.purchasedProduct.receipt
            );
            
            
            // && binds tighter than ||, so the Unity Channel case needs both of its flags, while
            // Google Play and the Apple platforms validate regardless. On every other platform the
            // purchase falls through to the fail branch below.
            if (m_IsGooglePlayStoreSelected ||
                m_IsUnityChannelSelected && m_FetchReceiptPayloadOnPurchase ||
                Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.tvOS)
            {
                try
                {
                    validator.Validate(purchaseEventArgs.purchasedProduct.receipt);
                    D.Log("[Unity] UnityInappProvider: ProcessPurchase: Local validate complete success");
                    _onBought(marketUId, purchaseEventArgs.purchasedProduct);
                    // Pending keeps the transaction open; the store is told it is finished only
                    // when CompleteProduct is called with this product.
                    return PurchaseProcessingResult.Pending;
                }
                catch (UnityEngine.Purchasing.Security.IAPSecurityException e)
                {
                    D.Log("[Unity] UnityInappProvider: ProcessPurchase: Local validate complete failed. Error = ",
                        e.Message);
                    _onBoughtFail(marketUId);
                    // Complete closes the transaction, so the store does not deliver it again.
                    return PurchaseProcessingResult.Complete;
                }
            }
            
           
            // Platforms without local validation report failure and close the transaction.
            _onBoughtFail(marketUId);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
        {
            D.Log("[Unity] UnityInappProvider: PurchaseFail reason = ", purchaseFailureReason);
            var marketUId = _marketUidsDataBase.ByProduct(product.definition.id);
            // The reason is only logged; the caller gets just the MarketUid.
            _onBoughtFail(marketUId);
        }


        /// <summary>
        /// Registered with the Apple extensions in OnInitialized.
        /// </summary>
        void OnDeferred(Product product)
        {
            D.Log("[Unity] UnityInappProvider: Deffered product = ", product.definition.id);
            var marketUId = _marketUidsDataBase.ByProduct(product.definition.id);
            _onDeferred(marketUId);
        }

        /// <summary>
        /// Returns subscription details for an owned subscription. It returns null, with product
        /// null, when the product has no receipt, is not a subscription, has an unsupported
        /// receipt, or SubscriptionManager throws.
        /// </summary>
        public SubscriptionInfo GetSubscriptionData(MarketUid uid, out Product product)
        {
            D.Log("[Unity] UnityInappProvider: GetSubscriptionData: Start local validation subscription");
            // Looks up by product id, unlike the store-specific id lookups used elsewhere in this
            // class.
            var p =  _storeController.products.WithID(uid.PlatformUid);
            D.Log("[Unity] UnityInappProvider: GetSubscriptionData: pr = ", p.definition.id,
                " pr type = ", p.definition.type,
                " pr receipt = ", p.receipt);
            
            if (p.receipt is not null && p.definition.type == ProductType.Subscription &&
                checkIfProductIsAvailableForSubscriptionManager(p.receipt))
            {
                try
                {
                    // Introductory price JSON is passed only when the Apple dictionary has an
                    // entry for this store-specific id; otherwise it is null.
                    var introductory_price = _introductoryInfoDict != null && _introductoryInfoDict.ContainsKey(p.definition.storeSpecificId) ? _introductoryInfoDict[p.definition.storeSpecificId] : null;
                    
                    var subscriptionManager = new SubscriptionManager(p, introductory_price);
                    product = p;
                    D.Log("[Unity] UnityInappProvider: GetSubscriptionData complete success",
                        "json\n", introductory_price,
                        "\nproductId", p.definition.id,
                        "\ntransactionID", p.transactionID,
                        "\ntype", p.definition.type,
                        "\nenabled", p.definition.enabled,
                        "\navailableToPurchase", p.availableToPurchase,
                        "\nhasReceipt", p.hasReceipt,
                        "\nreceipt", p.receipt);
                    return subscriptionManager.getSubscriptionInfo();
                }
                catch
                {
                    // Any exception from building or reading the subscription info ends up here,
                    // not only validation errors.
                    D.Log("[Unity] UnityInappProvider: GetSubscriptionData: Local validation complete failed");
                    product = null;
                    return null;
                }
            }

            D.Log("[Unity] UnityInappProvider: GetSubscriptionData: Subscription not bought, get info impossible");
            product = null;
            return null;
        }

        /// <summary>
        /// Decides whether SubscriptionManager can read this receipt. The receipt is Unity IAP's
        /// wrapper JSON with Store and Payload keys. Apple, Amazon and Mac stores pass, Google Play
        /// needs extra nested fields, and any other store or a null payload fails.
        /// </summary>
        private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
        {
            D.Log("[Unity] UnityInappProvider: checkIfProductIsAvailableForSubscriptionManager: ");
            var receipt_wrapper = (Dictionary<string, object>) MiniJson.JsonDecode(receipt);
            if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
            {
                D.Log("[Unity] UnityInappProvider: checkIfProductIsAvailableForSubscriptionManager: does not contains Store and Payload");
                return false;
            }

            string store = (string) receipt_wrapper["Store"];
            string payload = (string) receipt_wrapper["Payload"];

            if (payload != null)
            {
                D.Log("[Unity] UnityInappProvider: checkIfProductIsAvailableForSubscriptionManager: Payload != null, store = ", store);
                switch (store)
                {
                    case GooglePlay.Name:
                    {
                        // The Google Play payload nests three JSON levels: the payload holds json,
                        // which holds developerPayload, which must hold both is_free_trial and
                        // has_introductory_price_trial.
                        var payload_wrapper = (Dictionary<string, object>) MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json")) return false;

                        var details_wrapper =
                            (Dictionary<string, object>) MiniJson.JsonDecode((string) payload_wrapper["json"]);
                        if (details_wrapper is null || !details_wrapper.ContainsKey("developerPayload")) return false;

                        var developerPayload_json = (string) details_wrapper["developerPayload"];
                        var developerPayload_wrapper =
                            (Dictionary<string, object>) MiniJson.JsonDecode(developerPayload_json);
                        if (developerPayload_wrapper is null || !developerPayload_wrapper.ContainsKey("is_free_trial") ||
                            !developerPayload_wrapper.ContainsKey("has_introductory_price_trial")) return false;
                        
                        return true;
                    }
                    case AppleAppStore.Name:
                    case AmazonApps.Name:
                    case MacAppStore.Name:
                        return true;
                    default:
                        return false;
                }
            }

            return false;
        }
    }
}
