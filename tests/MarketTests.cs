using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Market;
using Acme.Merchant;
using Extensions.InApps.Providers.UnityIap;
using Stubs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Product = Acme.Merchant.Product;

public class MarketTests : Fixture
{
    private Zenject.DiContainer _container;

    private MarketController Market(bool initialize = true)
    {
        _container = Catalogue.Start();
        var market = _container.Resolve<MarketController>();
        if (initialize) market.Initialize();
        return market;
    }

    private int Count(string product) => _container.Resolve<MerchantInventory>().Count(new Product(product));

    private Response Buy(MarketController market, string uid, Answer answer)
    {
        var response = Response.None;
        IapStore.MarkNext(Store + uid, answer);
        market.Buy(uid, (goods, result) => response = result);
        return response;
    }

    [Fact]
    public void InstallersBuildEveryService()
    {
        var container = Catalogue.Start();
        Assert.Same(container.Resolve<MarketController>(), container.Resolve<IMarketController>());
        Assert.IsType<UnityInappProvider>(container.Resolve<IStoreProvider>());
        Assert.IsType<ValidationProvider>(container.Resolve<IValidationProvider>());
        Assert.Same(Catalogue.IAPs, container.Resolve<IAPsDataBase>());
        Assert.Same(container.Resolve<DynamicProducts>(), container.Resolve<IGet<Product>>());
        Assert.NotNull(container.Resolve<MerchantController>());
        Assert.NotNull(container.Resolve<DynamicPurchases>());

        var pair = Catalogue.StartWithSettings();
        Assert.IsType<UnityIapProvider>(pair.Resolve<IMarketProvider>());
        Assert.IsType<UnityInappProvider>(pair.Resolve<IStoreProvider>());
        Assert.Same(pair.Resolve<MarketController>(), pair.Resolve<IMarketController>());
        Assert.NotNull(pair.Resolve<MerchantController>());
    }

    [Fact]
    public void InitializeRegistersPricedGoodsAndSubscriptionsAndTellsListeners()
    {
        Catalogue.ListOnStore();
        var market = Market(initialize: false);
        var heard = new List<bool>();
        market.ListenInitialize(heard.Add);
        market.Initialize();
        Assert.Equal(new[] { true }, heard);
        Assert.Equal("0.99 USD", market.Price("dublons_pack"));
        Assert.Equal("2.99 USD", market.Price("no_ads"));
        Assert.Equal("4.99 USD", market.Price("vip"));
    }

    [Fact]
    public void InitializeFailsWhenNoRegisteredProductIsOnSale()
    {
        IapStore.List(Store + "free_dublons", 0m, "USD");
        var market = Market(initialize: false);
        var heard = new List<bool>();
        market.ListenInitialize(heard.Add);
        market.Initialize();
        Assert.Equal(new[] { false }, heard);
        Assert.Equal("0.99 ￥", market.Price("dublons_pack"));
    }

    [Fact]
    public void BuyAnswersOkAfterAPaidValidatedPurchaseAndGivesTheReward()
    {
        Catalogue.ListOnStore();
        var market = Market();
        Assert.Equal(Response.Ok, Buy(market, "dublons_pack", Answer.Paid));
        Assert.Equal(100, Count("Dublon"));

        var answers = new List<Response>();
        for (var i = 0; i < 2; i++)
        {
            IapStore.MarkNext(Store + "no_ads", Answer.Paid);
            market.Buy(Catalogue.Goods.Get("no_ads"), (goods, response) => answers.Add(response));
        }
        Assert.Equal(new[] { Response.Ok, Response.Ok }, answers);
        Assert.Equal(1, Count("no_ads"));
    }

    [Theory]
    [InlineData(Answer.Unpaid, Response.Failed)]
    [InlineData(Answer.Forged, Response.Failed)]
    [InlineData(Answer.Deferred, Response.Deferred)]
    public void BuyWithoutAValidPaymentGivesNothing(Answer answer, Response expected)
    {
        Catalogue.ListOnStore();
        var market = Market();
        Assert.Equal(expected, Buy(market, "wood_pack", answer));
        Assert.Equal(0, Count("Wood"));
    }

    [Fact]
    public void BuyAndSubscribeBeforeTheStoreIsInitializedAnswerInternalError()
    {
        Catalogue.ListOnStore();
        var market = Market(initialize: false);
        Assert.Equal(Response.InternalError, Buy(market, "dublons_pack", Answer.Paid));
        var response = Response.None;
        market.Subscribe("vip", (subscription, result) => response = result);
        Assert.Equal(Response.InternalError, response);
        Assert.Equal(0, Count("Dublon"));
    }

    [Fact]
    public void ASubscriptionIsEnabledOnceBought()
    {
        Catalogue.ListOnStore();
        var market = Market();
        var response = Response.None;
        IapStore.MarkNext(Store + "vip", Answer.Paid);
        market.Subscribe("vip", (subscription, result) => response = result);
        Assert.Equal(Response.Ok, response);
        Assert.True(market.IsSubscriptionEnabled("vip"));
        Assert.Equal(Result.True, market.GetSubscriptionData("vip").isSubscribed());
    }

    [Fact]
    public void ASubscriptionIsOffWhenNotInitializedNotBoughtOrExpired()
    {
        Catalogue.ListOnStore();
        var responses = new List<Response>();
        Assert.False(Market(initialize: false).IsSubscriptionEnabled("vip", (subscription, result) => responses.Add(result)));
        Assert.False(Market().IsSubscriptionEnabled("vip", (subscription, result) => responses.Add(result)));
        Assert.Equal(new[] { Response.InternalError, Response.InternalError }, responses);

        IapStore.List(Store + "vip", 4.99m, "USD", TimeSpan.FromDays(-1));
        var market = Market();
        IapStore.MarkNext(Store + "vip", Answer.Paid);
        market.Subscribe("vip", (subscription, result) => { });
        Assert.False(market.IsSubscriptionEnabled("vip"));
    }

    [Fact]
    public void PricesComeFromTheCatalogueBeforeInitializeAndFromTheStoreAfter()
    {
        Catalogue.ListOnStore();
        var market = Market(initialize: false);
        var goods = Catalogue.Goods.Get("dublons_pack");
        var vip = Catalogue.Subscriptions.Get("vip");
        Assert.Equal(new object[] { "0.99 ￥", "0.99 ￥", "4.99 ￥", "￥", "￥", "￥", 0.99m, 0m },
            new object[] { market.Price("dublons_pack"), market.Price(goods), market.Price(vip), market.CurrencyCode(goods),
                market.LocalizedCurrency(goods), market.LocalizedCurrency(vip), market.PriceDecimal(goods), market.PriceDecimal(vip) });
        market.Initialize();
        Assert.Equal(new object[] { "0.99 USD", "0.99 USD", "4.99 USD", "USD", "USD", "USD", 0.99m, 4.99m },
            new object[] { market.Price("dublons_pack"), market.Price(goods), market.Price(vip), market.CurrencyCode(vip),
                market.LocalizedCurrency(goods), market.LocalizedCurrency(vip), market.PriceDecimal(goods), market.PriceDecimal(vip) });
    }

    [Fact]
    public void RestoreHandsOwnedPurchasesBackWithoutGivingThemAgain()
    {
        Catalogue.ListOnStore();
        var market = Market(initialize: false);
        market.Restore();
        market.Initialize();
        Buy(market, "no_ads", Answer.Paid);
        market.Restore();
        Assert.Equal(1, Count("no_ads"));
        Assert.Same(Catalogue.Goods.Get("no_ads"), market.GetGoods("no_ads"));
    }

    [Fact]
    public void TheOlderProviderReportsThroughListenAndSendsThePurchaseEvent()
    {
        Catalogue.ListOnStore();
        var provider = Catalogue.StartWithSettings().Resolve<UnityIapProvider>();
        var bought = new List<string>();
        var returned = 0;
        var failed = 0;
        var log = new List<string>();
        Application.LogCallback onLog = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += onLog;
        try
        {
            provider.Listen(uid => bought.Add(uid.Uid), uid => bought.Add("subscribed " + uid.Uid));
            provider.Subscribe(Catalogue.Uids.Get("vip"));
            provider.Initialize();
            foreach (var (uid, answer) in new[] { ("dublons_pack", Answer.Paid), ("wood_pack", Answer.Unpaid), ("wood_pack", Answer.Forged) })
            {
                IapStore.MarkNext(Store + uid, answer);
                provider.Buy(Catalogue.Uids.Get(uid), () => returned++, () => failed++);
            }
            Assert.Equal((3, 2), (returned, failed));
            IapStore.MarkNext(Store + "vip", Answer.Paid);
            provider.Subscribe(Catalogue.Uids.Get("vip"));
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }
        Assert.Equal(new[] { "dublons_pack", "subscribed vip" }, bought);
        Assert.Contains(log, x => x.StartsWith("[Unity] AnalyticsManager: Event: af_purchase_USD_0.99 USD") && x.Contains("af_revenue = 0.99,"));
        Assert.Contains(log, x => x.StartsWith("[Unity] AnalyticsManager: Event: af_purchase_USD_4.99 USD"));
    }

    [Fact]
    public void TheOlderProviderSetsOwnedNonConsumablesAndPrices()
    {
        Catalogue.ListOnStore();
        var first = Catalogue.StartWithSettings().Resolve<UnityIapProvider>();
        first.Listen(uid => { }, uid => { });
        first.Initialize();
        IapStore.MarkNext(Store + "no_ads", Answer.Paid);
        first.Buy(Catalogue.Uids.Get("no_ads"), () => { });
        PlayerPrefs.DeleteAll();
        var iosOnly = new MarketUid("ios_set", new[] { new PlatformUid("ios.set", MarketPlatform.IOS) }, 1f);
        Catalogue.Uids.SetValues(Catalogue.Uids.All.Prepend(iosOnly).ToArray());

        _container = Catalogue.StartWithSettings();
        var provider = _container.Resolve<UnityIapProvider>();
        var noAds = Catalogue.Uids.Get("no_ads");
        Assert.Equal(("￥2.99", 2.99m, "￥"), (provider.Price(noAds), provider.PriceDecimal(noAds), provider.CurencyCode(noAds)));
        provider.Initialize();
        Assert.Equal(1, Count("no_ads"));
        Assert.Equal(("2.99 USD", 2.99m, "USD"), (provider.Price(noAds), provider.PriceDecimal(noAds), provider.CurencyCode(noAds)));
        Assert.Equal("0", provider.Price(Catalogue.Uids.Get("free_dublons")));
    }
}
