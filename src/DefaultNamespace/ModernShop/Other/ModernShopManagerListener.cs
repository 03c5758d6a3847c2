using UnityEngine;

namespace DefaultNamespace.ModernShop.Other {

    /// <summary>
    /// Receives the pay SDK's message for a paid order, "productId||orderId", on the GameObject the
    /// SDK sends it to.
    /// </summary>
    public class ModernShopManagerListener : MonoBehaviour {

        private void Awake() {
            gameObject.name = "ModernShopManagerListener";
        }

        public void OnPaySuccess(string order) {
            ModernShopManager.modernShopManager.IAPS_Buy(order);
        }
    }
}
