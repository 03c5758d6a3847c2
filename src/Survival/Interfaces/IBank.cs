using System;
using System.Collections.Generic;
using DefaultNamespace.ModernShop;

namespace Survival.Interfaces {

    /// <summary>
    /// What other screens buy through: an offer's rewards, its cost, and the purchase.
    /// </summary>
    public interface IBank {
        string Uid { get; }
        void Buy(string marketUid, Action onSuccesful = null);
        List<ModernShopView.Thing> GetRewards(string marketUid);
        string GetCost(string marketUid);
    }
}
