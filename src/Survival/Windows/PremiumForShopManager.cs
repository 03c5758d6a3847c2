/*
 * An empty class with no fields, properties or methods.
 */
namespace Survival.Windows {

    public class PremiumForShopManager {
    }
}
