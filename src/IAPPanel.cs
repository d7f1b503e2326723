using UnityEngine;

/// <summary>
/// The coin shop: each pack is bought through IAPController. ShowAfterClose is the panel that
/// opened the shop; it opens again when the shop closes.
/// </summary>
public class IAPPanel : MenuPanel
{
    public static IAPPanel instance;
    public MenuPanel ShowAfterClose;
    public string[] PackIds = { "coins_100", "coins_500", "coins_1200" };
    public int[] PackCoins = { 100, 500, 1200 };

    void Awake()
    {
        instance = this;
    }

    public static bool CanShow()
    {
        return instance != null && !instance.IsIn && !instance.IsMoving;
    }

    public void BuyOnClick(int pack)
    {
        Audio.instance.playSound("Click");
        int coins = PackCoins[pack];
        IAPController.instance.BuyIAP(PackIds[pack], () =>
        {
            PlayerPrefs.SetInt(Keys.Currency, PlayerPrefs.GetInt(Keys.Currency) + coins);
            if (PanelController.instance.GameCurrencyPanel != null)
                PanelController.instance.GameCurrencyPanel.UpdateAmount();
        });
    }

    public void CloseOnClick()
    {
        OnClickClosePanel();
        if (ShowAfterClose != null)
        {
            ShowAfterClose.Show();
            ShowAfterClose = null;
        }
    }
}
