/*
 * Holds a two-value superbox type and SuperboxWindowValue, which keeps one such type read-only.
 */
namespace Survival.Windows {

    public class SuperboxManager {

        public enum TypeSuperbox {
            Ordinary,
            Go
        }

        public class SuperboxWindowValue {
            public readonly TypeSuperbox Type;

            public SuperboxWindowValue(TypeSuperbox type) {
                Type = type;
            }
        }
    }
}
