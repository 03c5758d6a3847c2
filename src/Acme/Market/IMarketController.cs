namespace Acme.Market
{
  public delegate void TakeSignature(MarketUid uid);

  public interface IMarketController
  {
    /// <summary>
    /// Raised for a confirmed store purchase, before its caller hears Ok.
    /// </summary>
    event TakeSignature OnInventoryTake;

    string Price(string uid);
  }
}
