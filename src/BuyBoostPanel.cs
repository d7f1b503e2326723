/*
 * SetUp stores the price and callback and shows the panel; BuyOnClick spends that price and runs
 * that callback, so it depends on SetUp having been called first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sells one boost for coins: with enough coins the price is taken and the boost's action runs;
/// without, the shop opens.
/// </summary>
public class BuyBoostPanel : MenuPanel
{
    public static BuyBoostPanel instance;
    public Image Icon;
    public Text NameText;
    public Text PriceText;

    int price;
    Action onBought;

    void Awake()
    {
        instance = this;
    }

    public void SetUp(BubbleShooter.BoostGui boost)
    {
        // The boost's own Image sprite becomes the icon, or no icon when it has none; every boost
        // costs the same BoostGui.BoostPrice.
        SetUp(boost.GetComponent<Image>() != null ? boost.GetComponent<Image>().sprite : null, boost.boostType.ToString(), BubbleShooter.BoostGui.BoostPrice, boost.OnReady);
    }

    public void SetUp(Sprite icon, string name, int price, Action onBought)
    {
        Icon.sprite = icon;
        NameText.text = name;
        PriceText.text = price.ToString();
        this.price = price;
        this.onBought = onBought;
        Show();
    }

    public void BuyOnClick()
    {
        // Clicks are ignored while the panel is still moving in or out.
        if (IsMoving)
            return;
        Audio.instance.playSound("Click");
        if (!TakeCoins(price))
            return;
        // The coin display is refreshed only in scenes that have one.
        if (PanelController.instance.GameCurrencyPanel != null)
            PanelController.instance.GameCurrencyPanel.UpdateAmount();
        Hide();
        onBought();
    }
}
