using System;
using System.Collections.Generic;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
  /// <summary>
  /// One shop offer: how it is paid (Type), its texts, icon and rewards.
  /// </summary>
  [Serializable]
  public class IAPItem : IUnique
  {
    [SerializeField] private string _uid;

    public IAPsType Type;
    public string name_lang_key;
    public string Text;
    public string Icon_id;
    public List<Valuable> Rewards = new List<Valuable>();

    public IAPItem(string uid)
    {
      _uid = uid;
    }

    public string Uid => _uid;
  }
}
