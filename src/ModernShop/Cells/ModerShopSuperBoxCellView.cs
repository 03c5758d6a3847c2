/*
 * Adds no members, so it behaves exactly as ModernShopBaseCellView does.
 */
namespace ModernShop.Cells {

    public class ModerShopSuperBoxCellView : ModernShopBaseCellView {
    }
}
