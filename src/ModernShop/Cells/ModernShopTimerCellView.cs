/*
 * Adds nothing, so it acts exactly like ModernShopBaseCellView.
 */
namespace ModernShop.Cells {

    public class ModernShopTimerCellView : ModernShopBaseCellView {
    }
}
