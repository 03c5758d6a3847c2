/*
 * Holds Data, a mutable pairing of a uid string with an Action.
 */
using System;

namespace Survival.Windows {

    public class YesNoPopupManager {

        public class Data {
            public string Uid;
            public Action OnYes;
        }
    }
}
