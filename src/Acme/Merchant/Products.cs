/*
 * Product asset list that also implements IGet, passing calls on to the inherited uid lookup.
 */
using UnityEngine;

namespace Acme.Merchant
{
  [CreateAssetMenu(menuName = "Acme/Merchant/Products Data Base", fileName = "ProductsDataBase")]
  public class Products : MerchantList<Product>, IGet<Product>
  {
    Product IGet<Product>.Get(string uid)
    {
      return Get(uid);
    }
  }
}
