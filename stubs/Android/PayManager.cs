// Stand-in for the Android pay SDK's Java class com.example.ucpaysdk.PayManager (billing). Pay opens
// an order that stays unpaid; only a test's own call (MarkPaid) pays it, and then the SDK calls back
// into the game as Android SDKs do: a message "productId||orderId" to a GameObject by name.
// CkeckPay sends every paid order again that DelOrderId has not removed.
using System.Collections.Generic;
using UnityEngine;

namespace com.example.ucpaysdk
{
    public static class PayManager
    {
        private const string Receiver = "ModernShopManagerListener";
        private const string Method = "OnPaySuccess";

        private static readonly List<string> _unpaid = new List<string>();
        private static readonly List<string> _paid = new List<string>();
        private static int _orders;

        public static void CkeckPay()
        {
            foreach (var order in _paid.ToArray()) Send(order);
        }

        public static void Pay(string productId) => _unpaid.Add(productId);

        public static void DelOrderId(string order) => _paid.Remove(order);

        /// <summary>The player pays the open order for the product; false when there is none.</summary>
        public static bool MarkPaid(string productId)
        {
            if (!_unpaid.Remove(productId)) return false;
            var order = productId + "||" + "order" + ++_orders;
            _paid.Add(order);
            Send(order);
            return true;
        }

        public static void Reset()
        {
            _unpaid.Clear();
            _paid.Clear();
        }

        private static void Send(string order) => GameObject.Find(Receiver)?.SendMessage(Method, order);
    }
}
