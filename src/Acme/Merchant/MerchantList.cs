/*
 * Same uid lookup as MerchantArray, but backed by a serialized List. All hands out the live list,
 * so changing it changes the asset's entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Acme.Merchant
{
  public class MerchantList<T> : ScriptableObject where T : IUnique
  {
    [SerializeField] protected List<T> _list;

    public T Get(string uid)
    {
      return _list.Find(x => x.Uid.Equals(uid));
    }

    public int IndexOf(string uid)
    {
      return _list.IndexOf(Get(uid));
    }

    public string[] Uids
    {
      get { return _list.Select(purchase => purchase.Uid).ToArray(); }
    }

    public List<T> All => _list;

    public void SetValues(List<T> list)
    {
      _list = list;
    }
  }
}
