/*
 * Inherits ModernShopBaseCellView without adding or overriding any member.
 */
namespace ModernShop.Cells {

    public class ModernShopSmallCellView : ModernShopBaseCellView {
    }
}
