using System;

namespace Acme.Market
{
  /// <summary>
  /// The older store provider's calls: results come through the callbacks given to Listen.
  /// </summary>
  public interface IMarketProvider
  {
    void Listen(Action<MarketUid> onGoods, Action<MarketUid> onSubscribtion);
    void Unlisten();
    void Initialize();
    void Buy(MarketUid uid, Action onReturn, Action onFail = null);
    void Subscribe(MarketUid uid);
    void Restore();
    string Price(MarketUid uid);
    decimal PriceDecimal(MarketUid uid);
    string CurencyCode(MarketUid uid);
  }
}
