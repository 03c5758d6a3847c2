/*
 * Inventory item identified only by its uid; MerchantInventory keeps its count, not this class.
 */
using System;
using UnityEngine;

namespace Acme.Merchant
{
  [Serializable]
  public class Product : IUnique
  {
    [SerializeField] private string _uid;

    public Product()
    {
    }

    public Product(string uid)
    {
      _uid = uid;
    }

    public string Uid => _uid;
  }
}
