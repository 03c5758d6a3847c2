using System;
using UnityEngine;
using Acme.Merchant;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/MarketUid Database", fileName = "MarketUid")]
    public class MarketUids : MerchantArray<MarketUid> 
    {
        public MarketUids() { }
        /// <summary>
        /// Returns the first entry whose PlatformUid equals productUid, or the type's default when
        /// none matches. An entry with a null PlatformUid is skipped.
        /// </summary>
        public MarketUid ByProduct(string productUid)
        {
            return Array.Find(_list, x => x.PlatformUid == productUid);
        }
    }
}
