using Acme.Gui.Signals;
using Survival.Controllers;

namespace Survival.Signals {

    /// <summary>
    /// Asks the inventory to take a group of items.
    /// </summary>
    public class AddItemGroup : Signal<InventoryObserver.Data> {
    }
}
