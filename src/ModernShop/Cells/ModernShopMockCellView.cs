/*
 * Declares nothing new and inherits everything from ModernShopBaseCellView unchanged.
 */
namespace ModernShop.Cells {

    public class ModernShopMockCellView : ModernShopBaseCellView {
    }
}
