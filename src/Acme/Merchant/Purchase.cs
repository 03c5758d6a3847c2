/*
 * In-game trade definition: when it is bought, MerchantController takes the Price currency and
 * gives the Products valuables.
 */
using System;
using UnityEngine;

namespace Acme.Merchant
{
  [Serializable]
  public class Purchase : IUnique
  {
    [SerializeField] private string _uid;

    public Valuable[] Products;

    public Price Price;

    public Purchase()
    {
    }

    public Purchase(string uid, Valuable[] products, Price price)
    {
      _uid = uid;
      Price = price;
      Products = products;
    }

    public string Uid => _uid;
  }
}
