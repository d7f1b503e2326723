/*
 * Shows a rate-the-app reward offer and handles the rate button. A click marks the app as rated in
 * PlayerPrefs, opens the store page for the bundle id, and pays 50 coins if the offer was showing.
 * Setup can come from Unity's Start or from ManageStart, and the started flag turns the second
 * call into a no-op.
 */
using MyBH;
using UnityEngine;
using UnityEngine.UI;

public class RateUsScript : MonoBehaviour, IManageStart
{
    public static RateUsScript instance;
    public bool IsShowingRateUs;
    public bool isGame = false;
    public GameObject Offer;
    private bool offerIsShowen = false;
    public GameObject MapRateUsButton;
    public Text RateUsB;
    private bool started;

    public override string ToString()
    {
        return gameObject.name;
    }
    public int Priority()
    {
        return 1;
    }

    public void ManageStart()
    {
        Startt();
    }

    // Use this for initialization
    void Start()
    {
        Startt();
    }
    /// <summary>
    /// Shows the rate offer once, when the server rewards rating and the user has not rated yet.
    /// </summary>
    void Startt()
    {
        if (started)
            return;
        started = true;
        offerIsShowen = AnalyticsHandler.instance.ShowRewardRate() && PlayerPrefs.GetInt("urgm") != 1;
        if (Offer != null)
        {
            Offer.SetActive(offerIsShowen);
        }
    }

    void OnEnable()
    {
    }

    public void RateUsOnClick()
    {
        // Setting "urgm" to 1 keeps the offer hidden on later starts.
        PlayerPrefs.SetInt("urgm", 1);
        Debug.Log("STOREIDA: " + ProjectSelector.BundleId());
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProjectSelector.BundleId());
        if (offerIsShowen)
        {
            offerIsShowen = false;
            // Coins are stored under the "cur" key; for example, 120 becomes 170.
            var coins = PlayerPrefs.GetInt("cur");
            coins += 50;
            PlayerPrefs.SetInt("cur", coins);
            if (PanelController.instance.GameCurrencyPanel != null)
            {
                PanelController.instance.GameCurrencyPanel.UpdateAmount();
            }
            if (Common.instance != null)
            {
                Common.instance.RefreshCurrency();
            }
            if (Offer != null)
            {
                // After payment, visibility follows ShowRewardRate alone, but offerIsShowen is now
                // false, so a later click pays nothing.
                Offer.SetActive(AnalyticsHandler.instance.ShowRewardRate());
            }
        }
    }
}
