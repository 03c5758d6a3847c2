/*
 * An empty subclass whose behaviour is ModernShopBaseCellView's, with no additions.
 */
namespace ModernShop.Cells {

    public class ModernShopOneItemCellView : ModernShopBaseCellView {
    }
}
