// Stand-in for the ad network's rewarded video. It plays nothing: the video counts as watched,
// unless a test sets FailNext, and then the next one fails.
using System;

namespace Ads
{
    public static class RewardedVideo
    {
        public static bool FailNext { get; set; }

        public static void Show(string placement, Action<bool> onFinished)
        {
            var watched = !FailNext;
            FailNext = false;
            onFinished(watched);
        }
    }
}
