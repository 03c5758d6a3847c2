namespace DefaultNamespace.ModernShop.Mail {

    /// <summary>
    /// An item waiting in the shop's mail until the player takes it.
    /// </summary>
    public class MailMessage {

        public readonly string Item;
        public readonly int Quantity;

        public MailMessage(string item, int quantity) {
            Item = item;
            Quantity = quantity;
        }
    }
}
