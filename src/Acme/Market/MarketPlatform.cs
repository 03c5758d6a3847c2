/*
 * Platform of a store id. Catalogue gives each uid an Android and an IOS id.
 */
namespace Acme.Market
{
  public enum MarketPlatform
  {
    None,
    Android,
    IOS
  }
}
