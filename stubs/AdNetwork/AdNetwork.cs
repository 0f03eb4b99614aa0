// Stand-in for the ad networks behind the game's ad classes: shows nothing, records banners, interstitials
// and rewarded videos; every rewarded video counts as watched to the end.
namespace AdNetworks
{
    public static class AdNetwork
    {
        public static bool BannerVisible;
        public static int BannersShown, InterstitialsShown, RewardedVideosShown;

        public static void ShowBanner()
        {
            if (!BannerVisible) BannersShown++;
            BannerVisible = true;
        }

        public static void HideBanner() { BannerVisible = false; }

        public static void ShowInterstitial() { InterstitialsShown++; }

        public static void ShowRewardedVideo(System.Action<bool> onFinished)
        {
            RewardedVideosShown++;
            if (onFinished != null) onFinished(true);
        }

        public static void ResetState()
        {
            BannerVisible = false;
            BannersShown = InterstitialsShown = RewardedVideosShown = 0;
        }
    }
}
