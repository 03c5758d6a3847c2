using System;

namespace ModernShop.Cells {

    /// <summary>
    /// A cell in a rubric's line: the IAP it offers, how it is drawn and its ribbon.
    /// </summary>
    [Serializable]
    public class ModernShopCell {
        public string Uid;
        public TypeModernShopCell Type;
        public TypeRibbon Ribbon;
    }
}
