using MyBH;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Startt runs from both Start and ManageStart.
/// </summary>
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
    void Startt()
    {


    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Every click sets the "urgm" flag. The 50-coin reward to "cur" is paid only while the offer
    /// flag is set, and clearing it first limits that to once per shown offer.
    /// </summary>
    public void RateUsOnClick()
    {
        PlayerPrefs.SetInt("urgm", 1);
        Debug.Log("STOREIDA: " + ProjectSelector.BundleId());
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProjectSelector.BundleId());
        if (offerIsShowen)
        {
            offerIsShowen = false;
            var a = PlayerPrefs.GetInt("cur");
            a += 50;
            PlayerPrefs.SetInt("cur", a);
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
                Offer.SetActive(AnalyticsHandler.instance.ShowRewardRate());
            }
        }
    }
}
