using System;
using System.Collections.Generic;
using Containers.Models;

namespace Survival.Controllers {

    public class InventoryObserver {

        /// <summary>
        /// Items to put into a container: OnSpaceEnough runs once they fit, BufferedAction when
        /// they are kept aside for later.
        /// </summary>
        public class Data {
            public Cell[] Cells;
            public string ContainerId;
            public string Placement;
            public Action OnSpaceEnough;
            public Action BufferedAction;
        }

        /// <summary>
        /// Item uids with their quantities, in step.
        /// </summary>
        public class ItemsExchange {
            public readonly List<string> Items = new List<string>();
            public readonly List<int> Quantity = new List<int>();

            public void Put(string item, int quantity) {
                Items.Add(item);
                Quantity.Add(quantity);
            }
        }
    }
}
