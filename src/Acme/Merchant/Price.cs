/*
 * A cost as a set of Valuables; buying needs every one of them to be held.
 */
using System;
using UnityEngine;

namespace Acme.Merchant
{
  [Serializable]
  public class Price
  {
    public Valuable[] Currency;
  }
}
