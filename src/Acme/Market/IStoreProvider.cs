/*
 * The store interface MarketController uses. Initialize registers callbacks for the initialization
 * result and for bought, failed and deferred purchases. CompleteProduct takes a Product that the
 * store reported.
 */
using System;
using UnityEngine.Purchasing;

namespace Acme.Market
{
  /// <summary>
  /// The store MarketController sells through.
  /// </summary>
  public interface IStoreProvider
  {
    void Initialize(Action<bool> onInitialize, Action<MarketUid, Product> onBought,
      Action<MarketUid> onBoughtFail, Action<MarketUid> onDeferred);

    void Buy(MarketUid uid);
    void Restore(Action<bool> onRestoreComplete);
    void CompleteProduct(Product product);
    ProductMetadata GetMetaData(MarketUid uid);
    SubscriptionInfo GetSubscriptionData(MarketUid uid, out Product product);
  }
}
