/*
 * Enum with four kinds a shop rubric can be.
 */
namespace DefaultNamespace.ModernShop {

    public enum TypeModernShopRubric {
        Default,
        Soon,
        ShopInCraft,
        Mail
    }
}
