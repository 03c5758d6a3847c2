using Acme.Market;

namespace Plugins.Extensions.Acme.Market.Controllers
{
    /// <summary>
    /// The market as the game's screens see it.
    /// </summary>
    public class MarketProxy
    {
        private readonly IMarketController _market;

        public MarketProxy(IMarketController market)
        {
            _market = market;
        }

        public string Price(string uid)
        {
            return _market.Price(uid);
        }
    }
}
