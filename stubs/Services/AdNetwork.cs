// Stand-in for the ad network SDK (no ads here): a rewarded video is watched at once (complete,
// then close), an interstitial shows, banner and splash show nothing; each prints one line.
using System;

namespace Stubs
{
    public static class AdNetwork
    {
        /// <summary>
        /// The placement the game names for the next ad; it only labels the printed line.
        /// </summary>
        public static string Placement = "";

        public static void ShowRewarded(Action complete, Action close, Action fail)
        {
            Console.WriteLine("[ad] rewarded '" + Placement + "' watched");
            complete?.Invoke();
            close?.Invoke();
        }

        public static void ShowInterstitial(Action shown, Action fail)
        {
            Console.WriteLine("[ad] interstitial '" + Placement + "' shown");
            shown?.Invoke();
        }

        public static void ShowBanner()
        {
            Console.WriteLine("[ad] banner shown");
        }

        public static void ShowSplash()
        {
            Console.WriteLine("[ad] splash shown");
        }

        public static void HideMessageAd()
        {
            Console.WriteLine("[ad] message ad hidden");
        }
    }
}
