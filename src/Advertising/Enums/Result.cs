/*
 * Outcome of a rewarded video, passed to ShowVideo's callback.
 */
namespace Advertising.Enums {

    public enum Result {
        Success,
        Failed
    }
}
