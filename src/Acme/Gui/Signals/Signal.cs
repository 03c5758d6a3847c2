using System;

namespace Acme.Gui.Signals
{
    /// <summary>
    /// Hands each fired value to every listener.
    /// </summary>
    public class Signal<T>
    {
        private Action<T> _listeners;

        public void Listen(Action<T> listener)
        {
            _listeners += listener;
        }

        public void Fire(T value)
        {
            _listeners?.Invoke(value);
        }
    }
}
