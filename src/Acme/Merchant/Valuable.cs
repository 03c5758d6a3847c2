using System;

namespace Acme.Merchant
{
  /// <summary>
  /// An amount of one product: a reward, or one currency line of a price.
  /// </summary>
  [Serializable]
  public class Valuable
  {
    public Product Product;
    public int Amount;
  }
}
