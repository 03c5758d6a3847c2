/*
 * Keeps mail messages in the order they arrive. GetMessages hands out the live list itself, and
 * RemoveMessage takes an index into that same order.
 */
using System.Collections.Generic;

namespace DefaultNamespace.ModernShop.Mail {

    public class MailManager {

        private readonly List<MailMessage> _messages = new List<MailMessage>();

        public List<MailMessage> GetMessages() {
            return _messages;
        }

        public int CountMessages() {
            return _messages.Count;
        }

        public void PutMessage(MailMessage message) {
            _messages.Add(message);
        }

        public void RemoveMessage(int index) {
            // An index outside the list throws ArgumentOutOfRangeException.
            _messages.RemoveAt(index);
        }
    }
}
