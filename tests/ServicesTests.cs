/*
 * Checks the shop, cross promotion and rating on the bubble shooter map; each test boots and waits
 * 1.5 seconds to reach it. The boost purchase panel takes the price from the stored coins when
 * they suffice. Otherwise it opens the coin shop, which credits coins only when the billing store
 * is set to pay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    static void Map()
    {
        Harness.Start("BubbleShooter", "Boot");
        Harness.Run("wait 1.5");
    }

    [Fact]
    public void BuyingWithEnoughCoinsTakesThePriceAndRunsTheAction()
    {
        Map();
        PlayerPrefs.SetInt("cur", 20);
        bool bought = false;
        // Price 9 against 20 coins: the action runs and 11 coins remain.
        BuyBoostPanel.instance.SetUp(null, "Hammer", 9, () => bought = true);
        Harness.Run("wait 0.5", "click BuyBoostPanel/Buy");

        Assert.True(bought);
        Assert.Equal(11, PlayerPrefs.GetInt("cur"));
    }

    [Fact]
    public void WithoutEnoughCoinsTheShopOpensAndAPurchasePaysOnlyWhenBillingDoes()
    {
        Map();
        PlayerPrefs.SetInt("cur", 5);
        bool bought = false;
        BuyBoostPanel.instance.SetUp(null, "Hammer", 9, () => bought = true);
        Harness.Run("wait 0.5", "click BuyBoostPanel/Buy", "wait 0.5");
        Assert.False(bought);
        Assert.Same(IAPPanel.instance, PanelController.instance.CurrentlyIn);

        Harness.Run("click IAPPanel/Pack0");
        // Without a paid purchase the pack click adds nothing.
        Assert.Equal(5, PlayerPrefs.GetInt("cur"));

        // With the store set to pay this product, the same click adds 100: 5 + 100 = 105.
        Billing.Store.PayNextPurchase("coins_100");
        Harness.Run("click IAPPanel/Pack0");
        Assert.Equal(105, PlayerPrefs.GetInt("cur"));
        Harness.Run("click IAPPanel/Close", "wait 0.5");
        // Closing the shop returns to the purchase panel.
        Assert.Same(BuyBoostPanel.instance, PanelController.instance.CurrentlyIn);
    }

    [Fact]
    public void TheMapPromotesTheBestAppThatIsNotThisOneNorInstalledAndHasItsIcon()
    {
        Map();

        // jewels ranks highest but its icon fails; bubblepop is this app; matchthree is installed.
        Assert.False(CrossPromotion.ImageExist("com.factory.jewels"));
        Assert.True(CrossPromotionAd.instance.gameObject.activeSelf);
        Assert.Equal("com.factory.brickshooter", CrossPromotionAd.instance.currentPackage);
        Harness.Run("click CrossPromotionAd");
        // Clicking the ad asks to open the store page of the promoted package.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.factory.brickshooter", Application.Requests);
    }

    [Fact]
    public void RatingPaysFiftyCoinsOnceWhenTheOfferIsShown()
    {
        Map();
        Assert.True(Host.Find("RateUs/Offer").activeSelf);

        // Two clicks open the link twice, but the fifty coins are paid once.
        Harness.Run("click RateUs", "click RateUs");

        Assert.Equal(50, PlayerPrefs.GetInt("cur"));
        Assert.Equal(1, PlayerPrefs.GetInt("urgm"));
        Assert.Equal(2, Application.Requests.Count(r => r.StartsWith("OpenURL")));
    }
}
