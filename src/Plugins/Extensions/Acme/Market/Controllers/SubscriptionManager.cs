namespace Plugins.Extensions.Acme.Market.Controllers
{
    /// <summary>
    /// The game's subscriptions; the shop holds it but calls nothing on it.
    /// </summary>
    public class SubscriptionManager
    {
    }
}
