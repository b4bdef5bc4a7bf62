// Stand-in for the interstitial ad service that the phone app calls: no ads are loaded or shown here.
namespace Clock.Helpers
{
    public static class GetDeviceInfo
    {
        /// <summary>
        /// On a phone this loads an interstitial ad to show later; the stand-in loads none.
        /// </summary>
        public static void PrepareInterstitialAd()
        {
        }
    }
}
