using System;

namespace Acme.Gui.Signals
{
    /// <summary>
    /// Opens the window TWindow with a value.
    /// </summary>
    public class OpenSignal<TWindow, TValue> : Signal<TValue>
    {
    }

    /// <summary>
    /// Opens the window TWindow.
    /// </summary>
    public class OpenSignal<TWindow>
    {
        private Action _listeners;

        public void Listen(Action listener)
        {
            _listeners += listener;
        }

        public void Fire()
        {
            _listeners?.Invoke();
        }
    }
}
