using System;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Market Uids Data Base", fileName = "MarketUidsDataBase")]
    public class MarketUidsDataBase : MerchantArray<MarketUid>
    {
        /// <summary>
        /// Matches against the id for the current platform; entries with no id for it are skipped.
        /// </summary>
        public MarketUid ByProduct(string productUid)
        {
            return Array.Find(_list, x => x.PlatformUid == productUid);
        }
    }
}
