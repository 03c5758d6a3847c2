using System;

namespace Acme.Market
{
  /// <summary>
  /// A validation server's answer for one purchase.
  /// </summary>
  [Serializable]
  public class ResponseJson
  {
    public bool IsResponseNotEmpty;
    public bool IsPurchaseValid;
  }
}
