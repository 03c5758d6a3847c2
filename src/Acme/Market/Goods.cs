/*
 * Serializable shop item that links a uid, shared with its MarketUid entry, to a price and the
 * Valuable rewards granted when the store reports a purchase. Consumable picks the store product
 * type and whether rewards can be granted again.
 */
using System;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
  [Serializable]
  public class Goods : IUnique
  {
    [SerializeField] private string _uid;
    [SerializeField] private float _price;
    [SerializeField] private Valuable[] _reward;
    [SerializeField] private bool _consumable = true;

    public Goods(string uid, float price, bool consumable, Valuable[] reward)
    {
      _uid = uid;
      _price = price;
      _consumable = consumable;
      _reward = reward;
    }

    public string Uid => _uid; 
    public Valuable[] Reward => _reward;
    public float Price => _price;
    public bool Consumable => _consumable;
  }
}
