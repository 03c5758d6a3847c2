/*
 * Zenject installer for the shop window. It first binds the five scene objects from its serialized
 * fields as instances. It then binds each service as a singleton under its interfaces and its own
 * type, and ends with ModernShopManager. Because the bindings are singletons, a type bound here is
 * one shared instance for everything resolved from this container. For example, the
 * PlayerPrefsDataService bound as IDataService is the one AdvertiseShow and BlockingTimers receive
 * in their constructors.
 */
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Advertising;
using DefaultNamespace.ModernShop.Mail;
using Dublons.Signals;
using Plugins.Extensions.Acme.Market.Controllers;
using Survival.Controllers;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.ModernShop {

    /// <summary>
    /// Scene installer of the shop window: binds ModernShopManager, what the scene gives it, and
    /// every service it needs that MarketZenjectInstaller does not bind. The manager is built at
    /// start, so the pay SDK's paid orders reach it.
    /// </summary>
    public class ModernShopInstaller : MonoInstaller {

        /// <summary>
        /// Catalogue fills these through Fill before the installer runs.
        /// </summary>
        [SerializeField] private ModernShopView _view;
        [SerializeField] private ModernShopData _data;
        [SerializeField] private LocalizationManager _localization;
        [SerializeField] private Items _items;
        [SerializeField] private global::Other.Loading _loading;

        public override void InstallBindings() {
            Container.BindInstance(_view);
            Container.BindInstance(_data);
            Container.BindInstance(_localization);
            Container.BindInstance(_items);
            Container.BindInstance(_loading);

            Container.BindInterfacesAndSelfTo<PlayerPrefsDataService>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MarketProxy>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();

            // One WindowsController per container, so every Window call returns the same signal
            // for a given window and value type.
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<AddItemGroup>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseSettings>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonSignals>().AsSingle();

            Container.BindInterfacesAndSelfTo<MailManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AddPurchasedItems>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackpackExtender>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BlockingTimers>().AsSingle();

            // The nested Transitions type is bound as its own singleton.
            Container.BindInterfacesAndSelfTo<ModernShopManager.Transitions>().AsSingle();
            // NonLazy has Zenject create the manager when the container builds its roots, not on
            // first Resolve.
            Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle().NonLazy();
        }
    }
}
