/*
 * Subscription entry keyed by a uid shared with its MarketUid. The in-app provider registers every
 * subscription here, whatever its price.
 */
using System;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
  [Serializable]
  public class Subscription : IUnique
  {
    [SerializeField] private string _uid;

    [SerializeField] private float _price;

    public Subscription(string uid, float price)
    {
      _uid = uid;
      _price = price;
    }

    public string Uid => _uid;

    public float Price => _price;
  }
}
