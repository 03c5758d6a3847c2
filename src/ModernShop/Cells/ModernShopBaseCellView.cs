using System;
using System.Collections.Generic;
using Things.Models;
using UnityEngine;

namespace ModernShop.Cells {

    /// <summary>
    /// A cell of the shop: MainSet shows its data, a press calls the handler given to Listen with
    /// the cell's uid.
    /// </summary>
    public class ModernShopBaseCellView : MonoBehaviour {

        public class Data {
            public string Name;
            public string Description;
            public string Icon;
            public List<Item> Items;
            public List<int> Quantity;
            public string Price;
            public TypeRibbon TypeRibbon;
            public bool ForVideo;
            public float Width;
            public bool IsCraft;
            public string BlockingTimer;
            public bool IsAlwaysOpen;
        }

        private Action<string> _onClick;
        private string _uid;

        public Data Shown { get; private set; }

        public ModernShopBaseCellView MainSet(Data data) {
            Shown = data;
            return this;
        }

        public void Listen(Action<string> onClick, string uid) {
            _onClick = onClick;
            _uid = uid;
        }

        public void Click() {
            _onClick?.Invoke(_uid);
        }
    }
}
