using Things.Models;

namespace Containers.Models {

    /// <summary>
    /// A slot of a container holding a quantity of one item.
    /// </summary>
    public class Cell {

        public Item Item { get; private set; }
        public int Quantity { get; private set; }

        public void Set(Item item, int quantity) {
            Item = item;
            Quantity = quantity;
        }
    }
}
