/*
 * Empty class: it declares no members and holds no state.
 */
namespace Survival.Controllers {

    public class PlayerManager {
    }
}
