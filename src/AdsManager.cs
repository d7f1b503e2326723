/// <summary>
/// Shows ads: the ad network's interstitial, and the cross promotion on the map.
/// </summary>
public static class AdsManager
{
    public static void ShowInterstetial()
    {
        Ads.AdNetwork.ShowInterstitial();
    }

    /// <summary>
    /// Shows the best promoted app on the map's CrossPromotionAd, when one qualifies.
    /// </summary>
    public static void CheckShowAdMap()
    {
        CPdata data = CrossPromotion.instance.GetCP();
        if (data != null)
        {
            CrossPromotionAd.instance.Show(data);
        }
    }
}
