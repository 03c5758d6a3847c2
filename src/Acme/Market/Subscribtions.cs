/*
 * Asset type that holds MarketUid entries, with an empty public constructor.
 */
using UnityEngine;
using Acme.Merchant;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Subscribtions Database", fileName = "Subscribtions")]
    public class Subscribtions : MerchantArray<MarketUid> { public Subscribtions() { } }
}
