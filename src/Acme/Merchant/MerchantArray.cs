/*
 * ScriptableObject base that keeps IUnique entries in a serialized array and finds them by a
 * linear uid search.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Acme.Merchant
{
  public class MerchantArray<T> : ScriptableObject where T : IUnique
  {
    [SerializeField] protected T[] _list;

    public T Get(string uid)
    {
      // Returns the first match, or default when there is none.
      return Array.Find(_list, x => x.Uid.Equals(uid));
    }

    public int IndexOf(string uid)
    {
      // Gives -1 when no entry matches.
      return Array.IndexOf(_list, Get(uid));
    }

    public string[] Uids
    {
      get { return _list.Select(purchase => purchase.Uid).ToArray(); }
    }

    public T[] All => _list;

    public void SetValues(T[] list)
    {
      _list = list;
    }
  }
}
