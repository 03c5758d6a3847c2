using Acme.Gui.Signals;

namespace Survival.Signals {

    /// <summary>
    /// Pauses the game (true) or lets it run again (false).
    /// </summary>
    public class PauseSettings : Signal<bool> {
    }
}
