using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Merchant;
using Xunit;

public class MerchantTests : Fixture
{
    private readonly Zenject.DiContainer _container;
    private readonly MerchantInventory _inventory;

    public MerchantTests()
    {
        _container = Catalogue.Start();
        _inventory = _container.Resolve<MerchantInventory>();
    }

    [Fact]
    public void TheInventoryGivesTakesAndSavesCountsAndTellsTriggers()
    {
        var wood = _inventory.Find("Wood");
        var changes = new List<int>();
        System.Action<Product, int> trigger = (product, amount) => changes.Add(amount);
        _inventory.AddTrigger(wood, trigger);
        Assert.False(_inventory.Contains(wood));

        _inventory.Give(wood, 5);
        _inventory.Give(wood, 0);
        _inventory.Give(wood, 2);
        Assert.False(_inventory.Take(wood, 8));
        Assert.True(_inventory.Take(wood, 4));
        Assert.Equal(3, _inventory.Count(wood));
        Assert.Equal(3, _container.Resolve<IDataService>().GetInt("acme.merchant.Wood"));

        _inventory.Set(wood, 0);
        Assert.False(_inventory.Has(wood));
        Assert.True(_inventory.Contains(wood));
        Assert.Equal(new[] { 5, 7, 3, 0 }, changes);

        _inventory.RemoveTrigger(wood, trigger);
        _inventory.Give(wood, 1);
        Assert.Equal(4, changes.Count);
    }

    [Fact]
    public void TheMerchantSellsOnlyWhenTheWholePriceIsAffordable()
    {
        var merchant = _container.Resolve<MerchantController>();
        _inventory.Give(_inventory.Find("Gold"), 4);
        Assert.False(merchant.Buy("buy_wood"));
        Assert.Equal((4, 0), (merchant.Count("Gold"), merchant.Count("Wood")));
        Assert.Null(merchant.LastPurchase);

        _inventory.Give(_inventory.Find("Gold"), 3);
        Purchase handled = null;
        Assert.True(merchant.Buy("buy_wood", purchase => handled = purchase));
        Assert.Equal((2, 3), (merchant.Count("Gold"), merchant.Count(_inventory.Find("Wood"))));
        Assert.Same(merchant.Find("buy_wood"), merchant.LastPurchase);
        Assert.Same(handled, merchant.LastPurchase);
    }

    [Fact]
    public void DynamicProductsAndPurchasesLookInTheAssetFirst()
    {
        var products = _container.Resolve<DynamicProducts>();
        var gem = products.Add("Gem");
        Assert.Same(gem, products.Add("Gem"));
        Assert.Same(gem, products.Get("Gem"));
        products.Add("Wood");
        Assert.Same(Catalogue.Products.Get("Wood"), products.Get("Wood"));
        Assert.True(products.Contains("Gem"));
        Assert.Equal(1, products.Remove("Gem"));
        Assert.Null(products.Get("Gem"));

        var purchases = _container.Resolve<DynamicPurchases>();
        var offer = new Purchase("gem_offer", new Valuable[0], new Price());
        purchases.Dynamic.Add(offer);
        purchases.Dynamic.Add(new Purchase("buy_wood", new Valuable[0], new Price()));
        Assert.Same(offer, purchases.Get("gem_offer"));
        Assert.Same(Catalogue.Purchases.Get("buy_wood"), purchases.Get("buy_wood"));
    }

    [Fact]
    public void AssetsFindEntriesByUidAndStoreId()
    {
        Assert.Equal(1, Catalogue.Goods.IndexOf("wood_pack"));
        Assert.Equal(-1, Catalogue.Goods.IndexOf("missing"));
        Assert.Equal(-1, Catalogue.Products.IndexOf("missing"));
        Assert.Equal(new[] { "Dublon", "Wood", "Stone", "no_ads", "Gold" }, Catalogue.Products.Uids);
        Assert.Equal("vip", Catalogue.Subscriptions.All[0].Uid);

        Assert.Equal(Store + "wood_pack", Catalogue.Uids.Get("wood_pack").PlatformUid);
        Assert.Same(Catalogue.Uids.Get("wood_pack"), Catalogue.Uids.ByProduct(Store + "wood_pack"));
        Assert.Null(Catalogue.Uids.ByProduct("ios.wood_pack"));

        Catalogue.Goods.SetValues(new Acme.Market.Goods[0]);
        Assert.Empty(Catalogue.Goods.Uids);
    }
}
