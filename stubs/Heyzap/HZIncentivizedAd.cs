// Stand-in for Heyzap's rewarded video ads (Heyzap SDK): a video is available when REWARDED_VIDEO=1 and always plays to the end.
using System;

namespace Heyzap
{
    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string DefaultTag = "default";
        private static AdDisplayListener listener;

        public static bool IsAvailable()
        {
            return Environment.GetEnvironmentVariable("REWARDED_VIDEO") == "1";
        }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HZIncentivizedAd.listener = listener;
        }

        /// <summary>
        /// Show reports show, incentivized_result_complete and hide synchronously, before it
        /// returns, and never an incomplete result; the Heyzap SDK reports these events as the ad
        /// plays.
        /// </summary>
        public static void Show()
        {
            AdDisplayListener l = listener;
            if (!IsAvailable())
            {
                Console.WriteLine("[Heyzap] no rewarded video available");
                l?.Invoke("failed", DefaultTag);
                return;
            }
            Console.WriteLine("[Heyzap] rewarded video shown and watched to the end");
            l?.Invoke("show", DefaultTag);
            l?.Invoke("incentivized_result_complete", DefaultTag);
            l?.Invoke("hide", DefaultTag);
        }
    }
}
