/*
 * Holds PurchasePopupValue, five read-only values fixed when it is constructed.
 */
namespace Survival.Windows {

    public class PurchasePopupManager {

        public class PurchasePopupValue {
            public readonly bool IsDublons;
            public readonly bool IsSet;
            public readonly string Icon;
            public readonly bool IsCraft;
            public readonly int Quantity;

            /// <summary>
            /// Only the first three are required; craft defaults to false and quantity to zero.
            /// </summary>
            public PurchasePopupValue(bool isDublons, bool isSet, string icon, bool isCraft = false, int quantity = 0) {
                IsDublons = isDublons;
                IsSet = isSet;
                Icon = icon;
                IsCraft = isCraft;
                Quantity = quantity;
            }
        }
    }
}
