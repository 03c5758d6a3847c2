/*
 * Asset type that holds the list of IAPItem offers, which Catalogue fills with SetValues.
 */
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
  [CreateAssetMenu(menuName = "Acme/Market/IAPs Data Base", fileName = "IAPsDataBase")]
  public class IAPsDataBase : MerchantArray<IAPItem>
  {
  }
}
