/*
 * Eight ways a shop cell can be drawn, held in ModernShopCell.Type.
 */
namespace ModernShop.Cells {

    public enum TypeModernShopCell {
        Small,
        Big,
        OneItem,
        Timer,
        RandomSmall,
        SuperBox,
        SuperBoxFree,
        SmallFree
    }
}
