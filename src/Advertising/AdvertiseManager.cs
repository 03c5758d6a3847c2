/*
 * Class with no members, bound as a singleton by ModernShopInstaller.
 */
namespace Advertising {

    public class AdvertiseManager {
    }
}
