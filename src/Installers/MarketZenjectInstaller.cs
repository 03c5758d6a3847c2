/*
 * Binds the market assets as instances, then binds the merchant and in-app services as single
 * instances that NonLazy creates eagerly when the container starts. Zenject resolves constructor
 * arguments itself, so creation order follows dependencies, not the order of these lines.
 */
using Acme.Market;
using Acme.Merchant;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class MarketZenjectInstaller : MonoInstaller
    {
        [SerializeField] private GoodsDataBase _goodsDataBase;
        [SerializeField] private SubscriptionsDataBase _subscriptionsDataBase;
        [SerializeField] private MarketUidsDataBase _marketUidsDataBase;
        [SerializeField] private ValidatorSettingsDataBase _validationSettingsDataBase;
        
        [SerializeField] private IAPsDataBase _iaPs;

        [SerializeField] private Purchases _purchases;
        [SerializeField] private Products _products;

        public override void InstallBindings()
        {
            Container.BindInstance(_goodsDataBase);
            Container.BindInstance(_subscriptionsDataBase);

            Container.BindInstance(_purchases);
            Container.BindInstance(_products);

            Container.BindInstance(_marketUidsDataBase);
            Container.BindInstance(_validationSettingsDataBase);
            Container.BindInstance(_iaPs);
            
            Container.BindInterfacesAndSelfTo<DynamicPurchases>().AsSingle().NonLazy();
            // This also binds IGet<Product>, but MerchantInventory still gets the Products asset,
            // because its constructor asks for that concrete type.
            Container.BindInterfacesAndSelfTo<DynamicProducts>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<MerchantInventory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MerchantController>().AsSingle().NonLazy();

            Container.BindInterfacesTo<ValidationProvider>().AsSingle().NonLazy();

            // Bound to its interfaces as well as its own type, so it can be reached as
            // IStoreProvider and IStoreListener.
            Container.BindInterfacesAndSelfTo<Extensions.InApps.Providers.UnityIap.UnityInappProvider>().AsSingle().NonLazy();
            
            Container.BindInterfacesAndSelfTo<MarketController>().AsSingle().NonLazy();
        }
    }
}
