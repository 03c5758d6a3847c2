using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Market;
using Ads;
using com.example.ucpaysdk;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Banners;
using Dublons.Signals;
using ModernShop.Cells;
using ModernShop.Other;
using Quests;
using Save;
using Stubs;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Xunit;

public class ShopTests : Fixture
{
    private Zenject.DiContainer _container;
    private ModernShopManager _shop;
    private ModernShopView _view;
    private readonly List<string> _fired = new List<string>();

    public ShopTests()
    {
        Start();
    }

    /// <summary>Starts the scene and notes every window opened and every dublon added.</summary>
    private void Start()
    {
        _container = Catalogue.Start();
        _shop = _container.Resolve<ModernShopManager>();
        _view = _container.Resolve<ModernShopView>();
        var windows = _container.Resolve<WindowsController>();
        windows.Window<YesNoPopupManager, YesNoPopupManager.Data>().Listen(value => _fired.Add("YesNo " + value.Uid));
        windows.Window<PurchaseDonePopupManager, Goods>().Listen(value => _fired.Add("PurchaseDone " + value.Uid));
        windows.Window<SuperboxManager, SuperboxManager.SuperboxWindowValue>().Listen(value => _fired.Add("Superbox " + value.Type));
        windows.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>()
            .Listen(value => _fired.Add($"PurchasePopup {value.IsDublons} {value.IsSet} {value.Icon}"));
        windows.Window<PremiumForShopManager>().Listen(() => _fired.Add("Premium"));
        windows.Window<AlertAttentionPopupManager, string>().Listen(value => _fired.Add("Alert " + value));
        _container.Resolve<DublonSignals>().DublonAdd.Listen((amount, reason) => _fired.Add($"DublonAdd {amount} {reason}"));
    }

    private void Open(int rubric = 0)
    {
        _shop.Attach(new GameObject("Canvas").transform);
        _shop.Listen();
        _view.ClickRubric(rubric);
    }

    private List<ModernShopBaseCellView> Cells(int line) => _view.Lines[line].Cells;

    private string[] Mail => _view.Rubrics[2].MailCounter == 0 ? new string[0] : _container.Resolve<DefaultNamespace.ModernShop.Mail.MailManager>()
        .GetMessages().Select(x => x.Item + " " + x.Quantity).ToArray();

    [Fact]
    public void OpeningTheShopPausesBuildsTheRubricsAndClosingItResumes()
    {
        QuestManager.IsNowSuperboxQuestActive = "superbox_quest";
        var pauses = new List<bool>();
        _container.Resolve<PauseSettings>().Listen(pauses.Add);
        Open();
        Assert.Equal(new[] { "BEST", "FREE", "MAIL", "CLANS" }, _view.Rubrics.Select(x => x.Name));
        Assert.Equal(new[] { null, null, null, "SOON" }, _view.Rubrics.Select(x => x.Soon));
        Assert.Equal((false, true), (_view.Rubrics[0].UpperLine, _view.Rubrics[0].LowerLine));
        Assert.Equal((true, false), (_view.Rubrics[2].UpperLine, _view.Rubrics[2].LowerLine));
        Assert.True(_view.Rubrics[1].RedMark);
        Assert.Equal(0, _view.SelectedRubric);
        Assert.Equal((401f, 816f), (Cells(0)[0].Shown.Width, Cells(0)[1].Shown.Width));

        _shop.Detach();
        Assert.Equal(new[] { true, false }, pauses);
        Assert.False(_container.Resolve<Other.Loading>().gameObject.activeSelf);
        _shop.Unlisten();
        _view.ClickRubric(1);
        Assert.Equal(0, _view.SelectedRubric);
    }

    [Fact]
    public void TheShopOpensTheRequestedRubricElseTheLastOne()
    {
        ModernShopManager.NeedOpenRubric = "Free";
        _shop.Listen();
        Assert.Equal(1, _view.SelectedRubric);
        ModernShopManager.NeedOpenRubric = "Unknown";
        _shop.Listen();
        Assert.Equal(1, _view.SelectedRubric);
        Assert.Equal(string.Empty, ModernShopManager.NeedOpenRubric);
    }

    [Fact]
    public void TheFreeRubricIsMarkedWhileTheQuestRunsUntilItIsOpened()
    {
        _shop.Listen();
        Assert.False(_view.Rubrics[1].RedMark);
        QuestManager.IsNowSuperboxQuestActive = "superbox_quest";
        _shop.Listen();
        Assert.True(_view.Rubrics[1].RedMark);
        _view.ClickRubric(1);
        Assert.False(_view.Rubrics[1].RedMark);
        _shop.Listen();
        Assert.False(_view.Rubrics[1].RedMark);
    }

    [Fact]
    public void CellWidthsFollowTheCanvasScale()
    {
        CanvasHelper.WidthCoef = 0.5f;
        Open();
        Assert.Equal((175.5f, 358f), (Cells(0)[0].Shown.Width, Cells(0)[1].Shown.Width));
    }

    [Fact]
    public void ARubricShowsItsBannersAndOneCellPerIapEntryInLinesOfFour()
    {
        Open();
        Assert.Equal(new[] { ModernShopBannerType.PremiumInMenu }, _view.Banners);
        Assert.Equal(new[] { typeof(ModernShopSmallCellView), typeof(ModernShopBigCellView), typeof(ModernShopMockCellView) },
            Cells(0).Select(x => x.GetType()));
        var small = Cells(0)[0].Shown;
        Assert.Equal(("PILE OF DUBLONS", "For the bold", "dublon_icon", "0.99 ￥", TypeRibbon.Best),
            (small.Name, small.Description, small.Icon, small.Price, small.TypeRibbon));
        var big = Cells(0)[1].Shown;
        Assert.Equal(new[] { "Wood", "Stone" }, big.Items.Select(x => x.Uid.Uid));
        Assert.Equal(new[] { 10, 5 }, big.Quantity);
        Assert.Equal(("1.99 ￥", "wood_pack_icon"), (big.Price, big.Icon));

        Assert.Equal(new[] { typeof(ModernShopOneItemCellView), typeof(ModernShopSmallCellView), typeof(ModernShopMockCellView) },
            Cells(1).Select(x => x.GetType()));
        var video = Cells(1)[0].Shown;
        Assert.Equal((true, string.Empty, "DublonsForVideo"), (video.ForVideo, video.Price, video.BlockingTimer));

        _view.ClickRubric(3);
        Assert.Equal(0, _view.SelectedRubric);
        Assert.Equal(2, _view.Lines.Count);
    }

    [Fact]
    public void ThePricesComeFromTheStoreOnceTheMarketIsInitialized()
    {
        Catalogue.ListOnStore();
        _container.Resolve<MarketController>().Initialize();
        Open();
        Assert.Equal("0.99 USD", Cells(0)[0].Shown.Price);
    }

    [Fact]
    public void TheFreeSuperboxShowsOnlyWhileItsQuestRunsOutsideTheSandboxAndSceneThree()
    {
        Open(1);
        Assert.DoesNotContain(Cells(0), x => x is ModerShopSuperBoxCellView);
        QuestManager.IsNowSuperboxQuestActive = "superbox_quest";
        _view.ClickRubric(1);
        Assert.True(Cells(0)[1].Shown.IsAlwaysOpen);
        SaveGameManager.SandboxEnabled = true;
        _view.ClickRubric(1);
        Assert.DoesNotContain(Cells(0), x => x is ModerShopSuperBoxCellView);
        SaveGameManager.SandboxEnabled = false;
        Host.LoadScene("Game", 3);
        _view.ClickRubric(1);
        Assert.DoesNotContain(Cells(0), x => x is ModerShopSuperBoxCellView);
    }

    [Fact]
    public void TakingMailMovesItToTheBackpackOnceThereIsSpace()
    {
        Open(2);
        Assert.Equal("NO MAIL", _view.EmptyMail);
        var exchange = new InventoryObserver.ItemsExchange();
        exchange.Put("Wood", 10);
        exchange.Put("Stone", 5);
        _shop.AddItems(exchange);
        _view.ClickRubric(2);
        Assert.Equal(new[] { "Wood 10", "Stone 5" }, _view.Mail.Select(x => x.Name + " " + x.Quantity));
        Assert.Equal(2, _view.Rubrics[2].MailCounter);

        InventoryObserver.Data taken = null;
        _container.Resolve<AddItemGroup>().Listen(data => taken = data);
        _view.Mail[1].Take();
        Assert.Equal(("Backpack", "from_mail", "Stone", 5), (taken.ContainerId, taken.Placement, taken.Cells[0].Item.Uid.Uid, taken.Cells[0].Quantity));
        Assert.Equal(2, _view.Mail.Count);
        taken.OnSpaceEnough();
        Assert.Equal(new[] { "Wood 10" }, _view.Mail.Select(x => x.Name + " " + x.Quantity));
        Assert.Equal(1, _view.Rubrics[2].MailCounter);
    }

    [Fact]
    public void AnAdVideoCellGivesItsGoodsOnlyAfterAWatchedVideo()
    {
        Open();
        RewardedVideo.FailNext = true;
        Cells(1)[0].Click();
        var dataService = _container.Resolve<IDataService>();
        Assert.Empty(_fired);
        Assert.False(dataService.Has("EndTimer.DublonsForVideo"));
        Cells(1)[0].Click();
        Assert.Equal(new[] { "DublonAdd 20 gameover.purchase", "PurchasePopup True True video_dublons_icon" }, _fired);
        Assert.True(dataService.Has("EndTimer.DublonsForVideo"));
    }

    [Fact]
    public void FreeDublonsGiveTheRewardAndSaveTheNextFreeTime()
    {
        Open(1);
        Cells(0)[0].Click();
        Assert.Equal(new[] { "DublonAdd 10 gameover.purchase", "PurchasePopup True True free_dublons_icon", "PurchaseDone free_dublons" }, _fired);
        Assert.True(_container.Resolve<IDataService>().Has("EndTimer.FreeDublons"));
    }

    [Fact]
    public void FreeResourcesAskThenShowAVideoThenMailTheItemShown()
    {
        Open();
        Cells(1)[1].Click();
        Assert.Equal(new[] { "YesNo ResourcesForVideo" }, _fired);
        YesNoPopupManager.Data question = null;
        _container.Resolve<WindowsController>().Window<YesNoPopupManager, YesNoPopupManager.Data>().Listen(value => question = value);
        RewardedVideo.FailNext = true;
        Cells(1)[1].Click();
        question.OnYes();
        Assert.Empty(Mail);
        question.OnYes();
        var item = Assert.Single(Mail).Split(' ');
        Assert.Contains((item[0], int.Parse(item[1])), new[] { ("Wood", 1), ("Wood", 2), ("Wood", 3), ("Stone", 1), ("Stone", 2) });
    }

    [Fact]
    public void SuperboxCellsOpenTheSuperboxWindow()
    {
        QuestManager.IsNowSuperboxQuestActive = "superbox_quest";
        Open(1);
        Cells(1)[0].Click();
        Cells(0)[1].Click();
        Assert.Equal(new[] { "Superbox Ordinary", "Superbox Go" }, _fired);
    }

    [Fact]
    public void APaidOrderMailsTheGoodsDisablesAdsAndIsDeleted()
    {
        Open();
        Cells(0)[1].Click();
        Assert.Empty(Mail);
        Assert.True(PayManager.MarkPaid("wood_pack"));
        Assert.Equal(new[] { "Wood 10", "Stone 5" }, Mail);
        Assert.Equal(new[] { "PurchasePopup False True wood_pack_icon" }, _fired);
        Assert.Equal(1, _container.Resolve<IDataService>().GetInt("Advertise.Disabled"));
        PayManager.CkeckPay();
        Assert.Equal(2, Mail.Length);
    }

    [Fact]
    public void PaidDublonsGoToTheDublonSignal()
    {
        Open();
        Cells(0)[0].Click();
        PayManager.MarkPaid("dublons_pack");
        Assert.Equal(new[] { "DublonAdd 100 gameover.purchase", "PurchasePopup True True dublons_pack_icon" }, _fired);
        Assert.Empty(Mail);
    }

    [Fact]
    public void AnOrderWithoutAProductIdFails()
    {
        Open();
        _shop.IAPS_Buy("||order7");
        Assert.Empty(_fired);
        Assert.Empty(Mail);
    }

    [Fact]
    public void PaidOrdersNotDeletedAreDeliveredAtStart()
    {
        Open();
        Cells(0)[0].Click();
        Cells(0)[1].Click();
        Host.LoadScene("Game", 2);
        PayManager.MarkPaid("dublons_pack");
        PayManager.MarkPaid("wood_pack");
        _fired.Clear();

        Start();
        Assert.Equal(new[] { "Wood 10", "Stone 5" }, _container.Resolve<DefaultNamespace.ModernShop.Mail.MailManager>()
            .GetMessages().Select(x => x.Item + " " + x.Quantity));
        Assert.Equal(1, _container.Resolve<IDataService>().GetInt("Advertise.Disabled"));
        PayManager.CkeckPay();
        Assert.Empty(_fired);
    }

    [Fact]
    public void PremiumOpensThePremiumWindowOrTheNoInternetAlert()
    {
        Open();
        _view.ClickPremium();
        _view.ClickBanner(0);
        Application.internetReachability = NetworkReachability.NotReachable;
        _view.ClickPremium();
        Assert.Equal(new[] { "Premium", "Premium", "Alert NoInternet" }, _fired);
    }

    [Fact]
    public void TheBankGivesRewardsAndCostsAndBuysThroughThePaySdk()
    {
        var bank = _container.Resolve<IBank>();
        Assert.Equal("RegularIAPs", bank.Uid);
        Assert.Equal(new[] { "Wood 10", "Stone 5" }, bank.GetRewards("wood_pack").Select(x => x.Item.Uid.Uid + " " + x.Quantity));
        Assert.Empty(bank.GetRewards("missing"));
        Assert.Equal("1.99 ￥", bank.GetCost("wood_pack"));
        Open();
        var done = 0;
        bank.Buy("wood_pack", () => done++);
        Assert.False(PayManager.MarkPaid("wood_pack"));
        Assert.True(PayManager.MarkPaid("traveler_set"));
        Assert.Equal(1, done);
        Assert.Equal(new[] { "Wood 30", "Stone 15" }, Mail);
    }

    [Fact]
    public void AddedItemsSendDublonsToTheSignalAndTheRestToMail()
    {
        Open();
        var exchange = new InventoryObserver.ItemsExchange();
        exchange.Put("Dublon", 5);
        exchange.Put("Wood", 2);
        _shop.AddItems(exchange);
        Assert.Equal(new[] { "DublonAdd 5 purchase" }, _fired);
        Assert.Equal(new[] { "Wood 2" }, Mail);
    }

    [Fact]
    public void ARubricFillsTheLinesItIsGivenWithTheWidthsSet()
    {
        var lines = new[] { new GameObject("Line A"), new GameObject("Line B") };
        _shop.SetWidthCells(300f, 150f);
        _shop.OpenRubricWithPurchases(0, lines);
        Assert.Equal(lines, _view.Lines.Select(x => x.Root));
        Assert.Empty(_view.Banners);
        Assert.Equal((150f, 300f), (Cells(0)[0].Shown.Width, Cells(0)[1].Shown.Width));
        Assert.Same(lines[0].transform, Cells(0)[0].transform.parent);
    }
}
