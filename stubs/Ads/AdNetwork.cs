// Stand-in for the ad network's SDK, which is not rebuilt: it shows no ad and says so.
namespace Ads
{
    public static class AdNetwork
    {
        public static bool ShowInterstitial()
        {
            UnityEngine.Debug.Log("[Ads] no ad network here: interstitial not shown");
            return false;
        }
    }
}
