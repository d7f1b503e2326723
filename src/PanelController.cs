/*
 * Holds inspector references to the game's menu panels and currency panel, reachable through a
 * static instance assigned in Awake.
 */
using UnityEngine;

public class PanelController : MonoBehaviour
{
	/// <summary>
	/// Assigned by the most recently awakened controller, so it stays null until then.
	/// </summary>
	public static PanelController instance;

    public MenuPanel StartGame;
    public MenuPanel IAPShop;
    public MenuPanel StartPlayPop;
    public MenuPanel PauseGame;
    public MenuPanel BuyBoost;
    public MenuPanel NoMoreMoves;
    public MenuPanel GameOver;
    public MenuPanel ExitGame;
    public MenuPanel GiftPanel;
    public MenuPanel InstructionsPanel;
    public MenuPanel CurrentlyIn;
    public GameCurrency GameCurrencyPanel;

    // Use this for initialization
    void Awake ()
	{
		instance = this;
	}

    // Update is called once per frame
    void Update () {
	
	}
}
