/*
 * Product lookup that adds products created at runtime on top of the Products asset, so uids
 * missing from the asset can still resolve.
 */
using System.Collections.Generic;
using System.Linq;

namespace Acme.Merchant
{
  public class DynamicProducts : IGet<Product>
  {
    private readonly Products _products;
    private readonly List<Product> _dynamic = new List<Product>();

    public DynamicProducts(Products products)
    {
      _products = products;
    }

    public Product Get(string uid)
    {
      // The asset wins: a runtime product with the same uid as an asset entry is never returned
      // here.
      return _products.Get(uid) ?? _dynamic.Find(x => x.Uid == uid);
    }

    public bool Contains(string uid)
    {
      // Checks only the runtime products, not the asset.
      return _dynamic.Any(x => x.Uid == uid);
    }

    public Product Add(string uid)
    {
      // Reuses any existing entry, so each uid appears at most once and Remove returns 0 or 1.
      var product = _dynamic.Find(x => x.Uid == uid);
      if (product == null)
      {
        product = new Product(uid);
        _dynamic.Add(product);
      }

      return product;
    }

    public int Remove(string uid)
    {
      return _dynamic.RemoveAll(x => x.Uid == uid);
    }
  }
}
