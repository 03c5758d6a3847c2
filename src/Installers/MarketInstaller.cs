/*
 * Registers the market and merchant services in the Zenject container, each as one shared
 * instance.
 */
using UnityEngine;
using Zenject;

using Acme.Market;
using Acme.Merchant;

namespace Installers
{
    public class MarketInstaller : MonoInstaller
    {

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<DynamicPurchases>().AsSingle();
            Container.BindInterfacesAndSelfTo<DynamicProducts>().AsSingle();

            Container.BindInterfacesAndSelfTo<MerchantInventory>().AsSingle();
            Container.BindInterfacesAndSelfTo<MerchantController>().AsSingle();

            // Bound only by its interfaces, so it cannot be injected by its concrete type.
            Container.BindInterfacesTo<ValidationProvider>().AsSingle();
            // Written with its full namespace because no using directive here imports it.
            Container.BindInterfacesAndSelfTo<Extensions.InApps.Providers.UnityIap.UnityInappProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnityIapProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<MarketController>().AsSingle();
        }
    }
}
