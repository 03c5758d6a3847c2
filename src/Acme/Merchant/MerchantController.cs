/*
 * Runs in-game trades. A Purchase is bought only when the inventory holds every currency amount;
 * the currency is then taken and the products given.
 */
using System;
using System.Linq;

namespace Acme.Merchant
{
    public class MerchantController
    {
        private readonly MerchantInventory _inventory;
        private readonly Purchases _purchases;

        public MerchantController(MerchantInventory inventory, Purchases purchases)
        {
            _inventory = inventory;
            _purchases = purchases;
        }

        public bool Buy(Purchase purchase, Action<Purchase> handler = null)
        {
            // Example: with a price of 100 coins and 120 held, the purchase is affordable. A price
            // with no currency entries is always affordable, because All over an empty array is
            // true.
            if (!IsAffordable(purchase)) return false;
            _inventory.Take(purchase.Price.Currency);
            _inventory.Give(purchase.Products);
            // Set before the handler runs, so the handler can read it.
            LastPurchase = purchase;
            handler?.Invoke(purchase);
            return true;
        }

        public bool Buy(string uid, Action<Purchase> handler = null)
        {
            // Looks only in the Purchases asset, not in DynamicPurchases.
            return Buy(_purchases.Get(uid), handler);
        }

        public int Count(string uid)
        {
            return _inventory.Count(_inventory.Find(uid));
        }

        public Purchase Find(string uid)
        {
            return _purchases.Get(uid);
        }

        public int Count(Product uid)
        {
            return _inventory.Count(uid);
        }

        public bool IsAffordable(Purchase purchase)
        {
            return purchase.Price.Currency.All(currency => _inventory.Count(currency.Product) >= currency.Amount);
        }

        public Purchase LastPurchase { get; private set; }
    }
}
