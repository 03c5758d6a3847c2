/*
 * Keeps item counts in the data service under prefixed keys and notifies registered triggers after
 * each change. Give, Take and Set each write, save at once, then Announce the new total to
 * triggers whose product uid matches. It also listens to the market controller and grants Goods
 * rewards when the store hands over a purchase.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;

namespace Acme.Merchant
{
    public class MerchantInventory
    {
        private readonly IGet<Product> _products;
        private readonly IDataService _dataService;
        private readonly GoodsDataBase _goodsDataBase;
        
        private readonly List<Trigger> _triggers = new List<Trigger>();

        public MerchantInventory(Products products, IDataService dataService, GoodsDataBase goodsDataBase, IMarketController marketController)
        {
            _products = products;
            _dataService = dataService;
            _goodsDataBase = goodsDataBase;
            
            marketController.OnInventoryTake += OnInventoryTake;
        }

        /// <summary>
        /// The non-consumable guard checks the stored count of the product whose uid equals the
        /// goods uid, so it only blocks repeats when the rewards include that product.
        /// </summary>
        private void OnInventoryTake(MarketUid uid)
        {
            var goods = _goodsDataBase.Get(uid.Uid);
            if(goods == null) return;
            // don't give goods twice if goods not consumable
            if (goods.Consumable || !Has(_products.Get(goods.Uid)))
            {
                Give(goods.Reward);
            }
        }

        public Product Find(string uid)
        {
            return _products.Get(uid);
        }

        public void Give(Product product, int quantity)
        {
            // Example: with 3 stored, Give 2 stores 5 and announces 5. Zero or negative quantities
            // change nothing and announce nothing.
            if (quantity <= 0) return;
            var amount = _dataService.GetInt(Uid(product));
            _dataService.SetInt(Uid(product), quantity + amount);
            _dataService.Save();
            Announce(product, quantity + amount);
        }

        public bool Take(Product product, int quantity)
        {
            // Fails without writing when stock is short, for example 1 stored and 2 requested.
            if (quantity <= 0 || Count(product) < quantity) return false;
            var amount = _dataService.GetInt(Uid(product));
            _dataService.SetInt(Uid(product), amount - quantity);
            _dataService.Save();
            // Triggers get the new total, as from Give and Set.
            Announce(product, amount - quantity);
            return true;
        }

        public void Give(Valuable[] valuables)
        {
            foreach (var valuable in valuables)
            {
                Give(valuable.Product, valuable.Amount);
            }
        }

        public bool Take(Valuable[] valuables)
        {
            // Every valuable is attempted even after one fails, and takes that succeeded are not
            // undone. The result is true only if all of them succeeded.
            var isDone = true;
            foreach (var valuable in valuables)
            {
                isDone &= Take(valuable.Product, valuable.Amount);
            }

            return isDone;
        }

        public int Count(Product product)
        {
            return _dataService.GetInt(Uid(product));
        }

        public bool Has(Product product)
        {
            return Count(product) > 0;
        }

        /// <summary>
        /// Unlike Has, this is true for a key stored with a count of zero.
        /// </summary>
        public bool Contains(Product product)
        {
            return _dataService.Has(Uid(product));
        }

        public void Set(Product product, int quantity)
        {
            // Writes the value as given, with no range check.
            _dataService.SetInt(Uid(product), quantity);
            _dataService.Save();
            Announce(product, quantity);
        }

        private static string Uid(Product product)
        {
            // The key prefix keeps inventory counts apart from other data service entries.
            return "acme.merchant." + product.Uid;
        }

        public class Trigger
        {
            public Product Target;
            public Action<Product, int> Callback;
        }

        public void Announce(Product product, int amount)
        {
            // Count is read again on each pass, so triggers added by a callback during the loop
            // are also visited.
            for (var index = 0; index < _triggers.Count; index++)
            {
                if (_triggers[index].Target.Uid == product.Uid)
                {
                    _triggers[index].Callback(product, amount);
                }
            }
        }

        public void AddTrigger(Product product, Action<Product, int> callback)
        {
            _triggers.Add(new Trigger {Target = product, Callback = callback});
        }

        public void RemoveTrigger(Product product, Action<Product, int> callback)
        {
            // Removes every duplicate registration of this uid and callback pair.
            _triggers.RemoveAll(x => x.Target.Uid == product.Uid && x.Callback == callback);
        }
    }
}
