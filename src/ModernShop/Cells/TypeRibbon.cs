/*
 * Ribbon kinds for a shop cell, held in ModernShopCell.Ribbon and Data.
 */
namespace ModernShop.Cells {

    public enum TypeRibbon {
        None,
        Best
    }
}
