using UnityEngine;

namespace Acme.Gui.Interfaces
{
    /// <summary>
    /// A window's controller: Attach/Detach show and hide it, Listen/Unlisten wire its buttons.
    /// </summary>
    public interface IPanel
    {
        void Attach(Transform parent);
        void Detach();
        void Listen();
        void Unlisten();
    }
}
