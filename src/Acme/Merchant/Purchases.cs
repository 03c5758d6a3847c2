/*
 * Asset of Purchases that MerchantController searches by uid.
 */
using UnityEngine;

namespace Acme.Merchant
{
  [CreateAssetMenu(menuName = "Acme/Merchant/Purchases Data Base", fileName = "PurchasesDataBase")]
  public class Purchases : MerchantArray<Purchase>
  {
  }
}
