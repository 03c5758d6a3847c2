/*
 * Purchase lookup that falls back to the public Dynamic list, which callers fill directly, when
 * the Purchases asset has no match.
 */
using System.Collections.Generic;

namespace Acme.Merchant
{
  public class DynamicPurchases : IGet<Purchase>
  {
    private readonly Purchases _purchases;

    public readonly List<Purchase> Dynamic = new List<Purchase>();

    public DynamicPurchases(Purchases purchases)
    {
      _purchases = purchases;
    }

    public Purchase Get(string uid)
    {
      return _purchases.Get(uid) ?? Dynamic.Find(x => x.Uid == uid);
    }
  }
}
