/*
 * A console run of the shop: it loads the scene, builds the Catalogue, lists it on the store,
 * installs it, and initializes the market. It hooks four window-open signals and the dublon signal
 * to console output, then drives the view with clicks and prints the view's state. Every index it
 * clicks depends on the rubric and cell order the Catalogue sets up. Print only reads the view's
 * public lists, so it shows whatever the shop manager last built into them.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Market;
using DefaultNamespace.ModernShop;
using Dublons.Signals;
using ModernShop.Cells;
using Stubs;
using Survival.Windows;
using UnityEngine;

// The host's part: load the scene, install, start the store, open the shop, and play a little.
Host.LoadScene("Game", 2);
var catalogue = new Catalogue();
catalogue.ListOnStore();
var container = catalogue.Start();

var market = container.Resolve<MarketController>();
market.ListenInitialize(success => Console.WriteLine("Store initialized: " + success));
market.Initialize();

var windows = container.Resolve<WindowsController>();
// WindowsController hands out one signal per window and value type. These listeners therefore hear
// every open fired through that pair anywhere in the container.
windows.Window<PurchaseDonePopupManager, Goods>().Listen(goods => Console.WriteLine("  window opened: PurchaseDone, " + goods.Uid));
windows.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>().Listen(value => Console.WriteLine("  window opened: PurchasePopup, icon " + value.Icon));
// This listener answers at once by calling OnYes, as if the player had pressed yes.
windows.Window<YesNoPopupManager, YesNoPopupManager.Data>().Listen(value =>
{
    Console.WriteLine("  window opened: YesNo, " + value.Uid + "; the player answers yes and watches the video");
    value.OnYes();
});
windows.Window<SuperboxManager, SuperboxManager.SuperboxWindowValue>().Listen(value => Console.WriteLine("  window opened: Superbox, " + value.Type));
container.Resolve<DublonSignals>().DublonAdd.Listen((amount, reason) => Console.WriteLine($"  signal DublonAdd: {amount} ({reason})"));

var shop = container.Resolve<ModernShopManager>();
var view = container.Resolve<ModernShopView>();
// Attach and Listen both run before the first Print, which reads what the view then holds.
shop.Attach(new GameObject("Canvas").transform);
shop.Listen();
Print();

Console.WriteLine("> The player opens the Free rubric and takes the free dublons");
// Index 1 is Free. The view maps it to a name through the list it got in Listen.
view.ClickRubric(1);
Print();
view.Lines[0].Cells[0].Click();

Console.WriteLine("> The player opens the superbox");
view.Lines[1].Cells[0].Click();

Console.WriteLine("> The player buys the lumber pack in Best");
view.ClickRubric(0);
view.Lines[0].Cells[1].Click();
Console.WriteLine("  pay SDK: the order for wood_pack stays open and unpaid; letters in the mail: " + view.Rubrics[2].MailCounter);

Console.WriteLine("> The player takes the free resources in Best");
view.Lines[1].Cells[1].Click();

Console.WriteLine("> The player opens the mail");
view.ClickRubric(2);
Print();
shop.Detach();

void Print()
{
    // The selected rubric is shown in brackets, followed by its Soon text and mail count when they
    // are set.
    Console.WriteLine("Rubrics: " + string.Join(" | ", view.Rubrics.Select((rubric, index) =>
        (index == view.SelectedRubric ? "[" + rubric.Name + "]" : rubric.Name) + (rubric.Soon != null ? " (" + rubric.Soon + ")" : "") +
        (rubric.MailCounter > 0 ? " (" + rubric.MailCounter + " letters)" : ""))));
    // Cells of type ModernShopMockCellView are left out of the listing.
    foreach (var cell in view.Lines.SelectMany(line => line.Cells).Where(cell => !(cell is ModernShopMockCellView)))
    {
        Console.WriteLine($"  {cell.Shown.Name,-22} {cell.Shown.Price,-10} {cell.GetType().Name}");
    }
    foreach (var mail in view.Mail) Console.WriteLine($"  mail: {mail.Name} x{mail.Quantity}");
    if (view.EmptyMail != null) Console.WriteLine("  mail: " + view.EmptyMail);
}
