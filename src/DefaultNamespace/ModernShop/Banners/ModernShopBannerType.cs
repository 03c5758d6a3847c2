/*
 * Banner kinds a rubric can show. Catalogue adds PremiumInMenu to Best.
 */
namespace DefaultNamespace.ModernShop.Banners {

    public enum ModernShopBannerType {
        PremiumInMenu
    }
}
