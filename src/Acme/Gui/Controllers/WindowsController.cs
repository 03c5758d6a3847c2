using System;
using System.Collections.Generic;
using Acme.Gui.Signals;

namespace Acme.Gui.Controllers
{
    /// <summary>
    /// Gives the one open signal of each window, so whoever opens a window and whoever shows it
    /// share it.
    /// </summary>
    public class WindowsController
    {
        private readonly Dictionary<Type, object> _signals = new Dictionary<Type, object>();

        public OpenSignal<TWindow, TValue> Window<TWindow, TValue>()
        {
            return Signal<OpenSignal<TWindow, TValue>>();
        }

        public OpenSignal<TWindow> Window<TWindow>()
        {
            return Signal<OpenSignal<TWindow>>();
        }

        private T Signal<T>() where T : new()
        {
            if (!_signals.TryGetValue(typeof(T), out var signal))
            {
                signal = new T();
                _signals.Add(typeof(T), signal);
            }

            return (T) signal;
        }
    }
}
