/*
 * Scriptable installer that registers the market and merchant assets with the Zenject container,
 * so they can be injected by their concrete types.
 */
using Acme.Market;
using Acme.Merchant;
using UnityEngine;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(menuName = "Installers/MarketSettings", fileName = "MarketSettings")]
    public class MarketSettings : ScriptableObjectInstaller
    {
        [SerializeField] private MarketUidsDataBase _uids;
        [SerializeField] private GoodsDataBase _goods;
        [SerializeField] private Products _products;
        
        [SerializeField] private SubscriptionsDataBase _subscribtions;
        [SerializeField] private Purchases _purchases;
        
        [SerializeField] private IAPsDataBase _dataBase;


        public override void InstallBindings()
        {
            Container.BindInstance(_uids);
            Container.BindInstance(_goods);
            Container.BindInstance(_products);

            Container.BindInstance(_subscribtions);
            Container.BindInstance(_purchases);
            
            Container.BindInstance(_dataBase);
        }
    }
}
