using System;

namespace Dublons.Signals {

    public class DublonSignals {

        public readonly AddSignal DublonAdd = new AddSignal();

        /// <summary>
        /// Adds dublons to the player's purse, with the reason.
        /// </summary>
        public class AddSignal {
            private Action<int, string> _listeners;

            public void Listen(Action<int, string> listener) {
                _listeners += listener;
            }

            public void Fire(int amount, string reason) {
                _listeners?.Invoke(amount, reason);
            }
        }
    }
}
