/*
 * Unity asset holding a MerchantArray of Goods, creatable from the Create menu.
 */
using UnityEngine;
using Acme.Merchant;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Goods Database", fileName = "Goods")]
    public class GoodsList : MerchantArray<Goods>
    {
        public GoodsList() { }
    }
}
