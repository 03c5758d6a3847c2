/*
 * A subclass with no members of its own; all behaviour comes from ModernShopBaseCellView.
 */
namespace ModernShop.Cells {

    public class ModernShopBigCellView : ModernShopBaseCellView {
    }
}
