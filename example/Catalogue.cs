/*
 * Builds a small shop catalogue in memory and installs it into a Zenject DiContainer the way the
 * editor and the scene would. The constructor creates and fills seven ScriptableObject assets, and
 * Host.Set writes into the private serialized fields of those assets and of the installers.
 * ListOnStore registers the priced goods with IapStore. Start and StartWithSettings each create a
 * market installer and pass it to Install, which then adds the shop installer, its items and its
 * texts to the same container. Each asset is one instance held by reference, so every installer
 * field given it sees the same object. Program calls ListOnStore before Start.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Localization.Controllers;
using Acme.Market;
using Acme.Merchant;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Banners;
using Installers;
using ModernShop.Cells;
using Stubs;
using Things.Models;
using UnityEngine;
using Zenject;

/// <summary>
/// Plays the editor's and the engine's part: a small catalogue's data assets, the scene's objects,
/// the installers' serialized fields, and one container the installers run on.
/// </summary>
public class Catalogue
{
    /// <summary>
    /// Prefix for store ids. Uid and ListOnStore put it in front of a goods uid, so "dublons_pack"
    /// becomes "com.example.game.dublons_pack".
    /// </summary>
    public const string Store = "com.example.game.";

    /// <summary>
    /// Each asset is created once per Catalogue, and that same instance goes to every installer
    /// field that names it.
    /// </summary>
    public readonly Products Products = ScriptableObject.CreateInstance<Products>();
    public readonly GoodsDataBase Goods = ScriptableObject.CreateInstance<GoodsDataBase>();
    public readonly SubscriptionsDataBase Subscriptions = ScriptableObject.CreateInstance<SubscriptionsDataBase>();
    public readonly MarketUidsDataBase Uids = ScriptableObject.CreateInstance<MarketUidsDataBase>();
    public readonly Purchases Purchases = ScriptableObject.CreateInstance<Purchases>();
    public readonly IAPsDataBase IAPs = ScriptableObject.CreateInstance<IAPsDataBase>();
    public readonly ModernShopData Shop = ScriptableObject.CreateInstance<ModernShopData>();

    public Catalogue()
    {
        // Five products. Reward builds its own Product for each entry from the same names and does
        // not reuse these instances.
        Products.SetValues(new[] { "Dublon", "Wood", "Stone", "no_ads", "Gold" }.Select(x => new Product(x)).ToList());
        // Price is a float. The two zero-price goods, video_dublons and free_dublons, are left out
        // by ListOnStore, whose filter is Price > 0. Reward("Wood", 10, "Stone", 5) gives two
        // Valuables.
        Goods.SetValues(new[]
        {
            new Goods("dublons_pack", 0.99f, true, Reward("Dublon", 100)),
            new Goods("wood_pack", 1.99f, true, Reward("Wood", 10, "Stone", 5)),
            new Goods("no_ads", 2.99f, false, Reward("no_ads", 1)),
            new Goods("video_dublons", 0f, true, Reward("Dublon", 20)),
            new Goods("free_dublons", 0f, true, Reward("Dublon", 10)),
            new Goods("traveler_set", 4.99f, true, Reward("Wood", 30, "Stone", 15))
        });
        // The vip price of 4.99 is written again in 45 and 78, so a change here must be made in
        // all three places.
        Subscriptions.SetValues(new[] { new Subscription("vip", 4.99f) });
        // Makes one MarketUid per goods item, zero-price ones included, plus one for vip. For
        // example, wood_pack gets "com.example.game.wood_pack" for Android and "ios.wood_pack" for
        // iOS at 1.99.
        Uids.SetValues(Goods.All.Select(x => Uid(x.Uid, x.Price)).Append(Uid("vip", 4.99f)).ToArray());
        // buy_wood gives 3 Wood for a currency price of 5 Gold. Gold is one of the products above.
        Purchases.SetValues(new[] { new Purchase("buy_wood", Reward("Wood", 3), new Price { Currency = Reward("Gold", 5) }) });
        // Most offer uids match goods uids. free_resources and the two superboxes have no Goods
        // entry. The superbox offers pass no reward parts, so Reward gives them an empty list.
        IAPs.SetValues(new[]
        {
            Offer("dublons_pack", IAPsType.Purchase, "Dublon", 100),
            Offer("wood_pack", IAPsType.Purchase, "Wood", 10, "Stone", 5),
            Offer("video_dublons", IAPsType.AdVideo, "Dublon", 20),
            Offer("free_dublons", IAPsType.DublonsFree, "Dublon", 10),
            Offer("free_resources", IAPsType.ResourcesFree, "Wood", 3, "Stone", 2),
            Offer("superbox", IAPsType.SuperBox),
            Offer("superbox_free", IAPsType.SuperBox)
        });
        // Best has two lines of three cells. The cell "missing" names no offer, and dublons_pack
        // appears twice with different cell types. Mail, Clans and Craft have no lines. Program
        // clicks rubrics by index (0 Best, 1 Free, 2 Mail), so reordering this list changes what
        // those clicks open.
        Host.Set(Shop, "_rubrics", new List<ModernShopData.Rubric>
        {
            Rubric("Best", TypeModernShopRubric.Default,
                Line(Cell("dublons_pack", TypeModernShopCell.Small, TypeRibbon.Best), Cell("wood_pack", TypeModernShopCell.Big),
                    Cell("missing", TypeModernShopCell.Small)),
                Line(Cell("video_dublons", TypeModernShopCell.OneItem), Cell("free_resources", TypeModernShopCell.RandomSmall),
                    Cell("dublons_pack", TypeModernShopCell.Timer))),
            Rubric("Free", TypeModernShopRubric.Default,
                Line(Cell("free_dublons", TypeModernShopCell.SmallFree), Cell("superbox_free", TypeModernShopCell.SuperBoxFree)),
                Line(Cell("superbox", TypeModernShopCell.SuperBox))),
            Rubric("Mail", TypeModernShopRubric.Mail),
            Rubric("Clans", TypeModernShopRubric.Soon),
            Rubric("Craft", TypeModernShopRubric.ShopInCraft)
        });
        // This must come after 57, because GetBanners indexes _rubrics. It returns rubric 0's live
        // list, so Add changes the asset itself.
        Shop.GetBanners(0).Add(ModernShopBannerType.PremiumInMenu);
    }

    /// <summary>Puts every priced goods item and the subscription on sale in the store.</summary>
    public void ListOnStore()
    {
        // Only goods priced above zero are listed, under the Store prefix, in USD. The float is
        // converted to decimal, so 0.99f is listed as 0.99.
        foreach (var goods in Goods.All.Where(x => x.Price > 0)) IapStore.List(Store + goods.Uid, (decimal) goods.Price, "USD");
        // vip is not in Goods, so it is listed here by hand.
        IapStore.List(Store + "vip", 4.99m, "USD");
    }

    /// <summary>The scene with MarketZenjectInstaller and the shop's installer.</summary>
    public DiContainer Start()
    {
        var market = new GameObject("MarketContext").AddComponent<MarketZenjectInstaller>();
        // Takes field-name and value pairs. The validator settings field gets a fresh empty asset.
        Fill(market, "_goodsDataBase", Goods, "_subscriptionsDataBase", Subscriptions, "_marketUidsDataBase", Uids,
            "_validationSettingsDataBase", ScriptableObject.CreateInstance<ValidatorSettingsDataBase>(), "_iaPs", IAPs,
            "_purchases", Purchases, "_products", Products);
        return Install(market);
    }

    /// <summary>The scene with the MarketSettings asset, MarketInstaller and the shop's installer.</summary>
    public DiContainer StartWithSettings()
    {
        // The settings asset's field names differ from the installer's: "_subscribtions" keeps its
        // spelling, and "_dataBase" takes the IAPs. Each string must match the declared field
        // exactly.
        var settings = ScriptableObject.CreateInstance<MarketSettings>();
        Fill(settings, "_uids", Uids, "_goods", Goods, "_products", Products, "_subscribtions", Subscriptions,
            "_purchases", Purchases, "_dataBase", IAPs);
        var container = new DiContainer();
        // The settings go into the container first, so their bindings are present before
        // MarketInstaller and the shop installer run.
        container.Install(settings);
        return Install(new GameObject("MarketContext").AddComponent<MarketInstaller>(), container);
    }

    /// <summary>
    /// Installs the market installer and then the shop installer into one container, so the shop's
    /// bindings and the market's share it. A null container is replaced by a new one.
    /// </summary>
    private DiContainer Install(IInstaller market, DiContainer container = null)
    {
        container = container ?? new DiContainer();
        container.Install(market);
        var shop = new GameObject("ShopContext").AddComponent<ModernShopInstaller>();
        var items = ScriptableObject.CreateInstance<Items>();
        // Makes one Item per product, with an icon built from the lowercased uid plus "_icon"; for
        // example, "Dublon" becomes "dublon_icon".
        Host.Set(items, "_items", Products.All.Select(x => new Item { Uid = x, Icon = x.Uid.ToLower() + "_icon" }).ToArray());
        var texts = ScriptableObject.CreateInstance<LocalizationManager>();
        // LocalizationManager returns the key itself when no text exists. So "dublons_pack.text"
        // shows "For the bold", while "wood_pack.text" comes back as "wood_pack.text".
        Host.Set(texts, "_texts", new[]
        {
            Text("Rubric.Best", "Best"), Text("Rubric.Free", "Free"), Text("Rubric.Mail", "Mail"), Text("Rubric.Clans", "Clans"),
            Text("Rubric.Soon", "Soon"), Text("Mail.Empty", "No mail"), Text("Wood.Name", "Wood"), Text("Stone.Name", "Stone"),
            Text("dublons_pack.name", "Pile of dublons"), Text("dublons_pack.text", "For the bold"), Text("wood_pack.name", "Lumber"),
            Text("video_dublons.name", "Dublons for a video"), Text("free_resources.name", "Free resources"),
            Text("free_dublons.name", "Free dublons"), Text("superbox.name", "Superbox"), Text("superbox_free.name", "Free superbox")
        });
        // The view and the loading object are new GameObjects. The shop gets the same Shop asset
        // that the constructor filled.
        Fill(shop, "_view", new GameObject("ModernShop").AddComponent<ModernShopView>(), "_data", Shop, "_localization", texts,
            "_items", items, "_loading", new GameObject("Loading").AddComponent<Other.Loading>());
        container.Install(shop);
        return container;
    }

    /// <summary>
    /// Reads fields as name, value, name, value. An odd count throws IndexOutOfRangeException at
    /// fields[i + 1], and a name that is not a string throws InvalidCastException.
    /// </summary>
    private static void Fill(object target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2) Host.Set(target, (string) fields[i], fields[i + 1]);
    }

    /// <summary>
    /// Reads parts as name and amount pairs. Integer division drops a trailing name, so three parts
    /// give one Valuable. Each amount must be a boxed int, or the cast throws.
    /// </summary>
    private static Valuable[] Reward(params object[] parts)
    {
        var reward = new Valuable[parts.Length / 2];
        for (var i = 0; i < reward.Length; i++) reward[i] = new Valuable { Product = new Product((string) parts[2 * i]), Amount = (int) parts[2 * i + 1] };
        return reward;
    }

    /// <summary>
    /// Each uid gets two platform ids: the Store prefix for Android and "ios." for iOS.
    /// </summary>
    private static MarketUid Uid(string uid, float price) =>
        new MarketUid(uid, new[] { new PlatformUid(Store + uid, MarketPlatform.Android), new PlatformUid("ios." + uid, MarketPlatform.IOS) }, price);

    /// <summary>
    /// Text keys come from the uid, so "superbox" gets "superbox.name", "superbox.text" and
    /// "superbox_icon".
    /// </summary>
    private static IAPItem Offer(string uid, IAPsType type, params object[] rewards) =>
        new IAPItem(uid) { Type = type, name_lang_key = uid + ".name", Text = uid + ".text", Icon_id = uid + "_icon", Rewards = Reward(rewards).ToList() };

    /// <summary>
    /// The icon is the lowercased uid, so "Best" becomes "best". With no lines given, the rubric
    /// gets an empty list.
    /// </summary>
    private static ModernShopData.Rubric Rubric(string uid, TypeModernShopRubric type, params ModernShopData.Line[] lines) =>
        new ModernShopData.Rubric { Uid = uid, Icon = uid.ToLower(), Type = type, Lines = lines.ToList() };

    private static ModernShopData.Line Line(params ModernShopCell[] cells) => new ModernShopData.Line { Cells = cells.ToList() };

    /// <summary>
    /// The ribbon defaults to None. Only the first Best cell sets one.
    /// </summary>
    private static ModernShopCell Cell(string uid, TypeModernShopCell type, TypeRibbon ribbon = TypeRibbon.None) =>
        new ModernShopCell { Uid = uid, Type = type, Ribbon = ribbon };

    private static LocalizationManager.Text Text(string key, string value) => new LocalizationManager.Text { Key = key, Value = value };
}
