/*
 * How an offer is obtained. Catalogue uses every value except Stroll.
 */
namespace Acme.Market
{
  public enum IAPsType
  {
    Purchase,
    AdVideo,
    DublonsFree,
    Stroll,
    ResourcesFree,
    SuperBox
  }
}
