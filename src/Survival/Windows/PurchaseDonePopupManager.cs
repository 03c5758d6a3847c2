/*
 * Has no members at all; it stores nothing and does nothing.
 */
namespace Survival.Windows {

    public class PurchaseDonePopupManager {
    }
}
