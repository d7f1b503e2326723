using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows the end of a level. A gift level (the first win of every third level) also opens the
/// gift panel, whose close adds GiftCoins.
/// </summary>
public class GameOverPanel : MenuPanel
{
    public const int GiftCoins = 10;
    public static GameOverPanel instnace;
    public Text TitleText;
    public Sprite GiftSprite;
    public string RetryScene;

    void Awake()
    {
        instnace = this;
    }

    public void SetUp(bool win, bool giftLevel)
    {
        TitleText.text = win ? "Level Complete!" : "Level Failed";
        Audio.instance.playSound(win ? "Win" : "Lose");
        Show();
        if (giftLevel)
        {
            var prize = new GiftPrize { Prize = GiftSprite, Title = GiftCoins + " coins", addAction = () => PlayerPrefs.SetInt(Keys.Currency, PlayerPrefs.GetInt(Keys.Currency) + GiftCoins) };
            var gift = (GiftPanel)PanelController.instance.GiftPanel;
            gift.ItemDescription.text = prize.Title;
            gift.ItemImage.sprite = prize.Prize;
            gift.OnClose = prize.addAction;
            gift.Show();
        }
    }

    public void MapOnClick()
    {
        Audio.instance.playSound("Click");
        SceneManager.LoadScene("Map");
    }

    public void RetryOnClick()
    {
        Audio.instance.playSound("Click");
        SceneManager.LoadScene(RetryScene);
    }
}
