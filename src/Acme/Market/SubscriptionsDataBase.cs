/*
 * Asset that lists all subscriptions; each is registered with the store as a subscription product.
 */
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
  [CreateAssetMenu(menuName = "Acme/Market/Subscriptions Data Base", fileName = "SubscriptionsDataBase")]
  public class SubscriptionsDataBase : MerchantArray<Subscription>
  {
  }
}
