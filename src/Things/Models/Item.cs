/*
 * Serializable pairing of a Product uid with an icon string.
 */
using System;
using Acme.Merchant;

namespace Things.Models {

    [Serializable]
    public class Item {
        public Product Uid;
        public string Icon;
    }
}
