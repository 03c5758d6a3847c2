/*
 * Declares no members, so instances carry no state and do nothing.
 */
namespace Survival.Windows {

    public class AlertAttentionPopupManager {
    }
}
