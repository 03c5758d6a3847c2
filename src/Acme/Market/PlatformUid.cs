/*
 * Pairs one store's product id with its MarketPlatform, so a MarketUid can keep a separate id for
 * each store.
 */
using System;
using UnityEngine;

namespace Acme.Market
{
  [Serializable]
  public class PlatformUid
  {
    [SerializeField] private string _uid;
    [SerializeField] private MarketPlatform _platform;

    public PlatformUid(string uid, MarketPlatform platform)
    {
      _uid = uid;
      _platform = platform;
    }

    public string Uid => _uid;

    public MarketPlatform Platform => _platform;
  }
}
