// The start: Boot (ProjectSelector and the services it enables) and Map, and the parts every
// scene shares: the services that outlive a scene, the panels and the coin display.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>The app's config line (Resources/config.txt), split on '^'.</summary>
    static string[] Config()
    {
        // The config is looked for at <dataPath>/Resources/config.txt.
        var file = System.IO.Path.Combine(Application.dataPath, "Resources", "config.txt");
        // A missing file gives an empty array; otherwise the text is trimmed and split on '^', so
        // a field's place in the line fixes its index.
        return File.Exists(file) ? File.ReadAllText(file).Trim().Split('^') : new string[0];
    }

    public static void Boot()
    {
        MainCamera();
        var config = Config();
        var selector = Go("ProjectSelector").AddComponent<ProjectSelector>();
        // Set in the inspector as the app's config says: Awake reads the game type before the
        // config, and the config's first field, the project id, is never read back.
        selector.ProjectId = config.Length > 0 ? int.Parse(config[0]) : 0;
        // Field 12 holds the game type as a number; a config of 12 fields or fewer leaves NON. For
        // example, a five-field line sets only ProjectId. int.Parse throws on a field that is not
        // a number.
        selector.CurrentGameType = config.Length > 12 ? (ProjectSelector.GameType)int.Parse(config[12]) : ProjectSelector.GameType.NON;
        // The services are created as children of the selector.
        var services = Services(selector.transform);
        services.AddComponent<AnalyticsHandler>();
        services.AddComponent<CrossPromotion>();
        services.AddComponent<NotificationHandler>();
        // Kept inactive, so their components do not wake until the selector turns them on; the
        // selector is given them in EnableAfterConfigLoad.
        services.SetActive(false);
        selector.EnableAfterConfigLoad = new[] { services };
    }

    /// <summary>The services that outlive a scene: sound, billing, the coin refresh.</summary>
    static GameObject Services(Transform parent)
    {
        var g = Go("Services", parent);
        // Audio gets the two pictures for its sound-on and sound-off states.
        var audio = g.AddComponent<Audio>();
        audio.SoundOn = Art.Blank("SoundOn");
        audio.SoundOff = Art.Blank("SoundOff");
        g.AddComponent<IAPController>();
        g.AddComponent<IAPMobile>();
        g.AddComponent<MyBH.Common>();
        return g;
    }

    /// <summary>For a scene started on its own, without Boot: the services Boot would have left.</summary>
    static void ServicesIfMissing()
    {
        // Audio.instance being null is taken to mean the services do not exist yet;
        // DontDestroyOnLoad keeps them through later scene loads, and it needs them at the root,
        // which is why the parent is null.
        if (Audio.instance == null)
            Object.DontDestroyOnLoad(Services(null));
    }

    /// <summary>
    /// A run of numbered pictures: Sprites("Ball", 7) gives Ball0 to Ball6.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => Art.Blank(name + i)).ToArray();

    static T Panel<T>(string name, Transform parent) where T : MenuPanel
    {
        // Each panel is 8 by 8 units, centred on its parent, with a picture named after the panel.
        var p = Ui(name, parent, 0, 0, 8, 8).AddComponent<T>();
        p.gameObject.AddComponent<Image>().sprite = Art.Blank(name);
        // Active, so that it wakes with the scene, and scaled to nothing until it is shown.
        p.transform.localScale = Vector3.zero;
        return p;
    }

    /// <summary>PanelController with the panels every scene has: shop, boost shop, game over, gift, instructions, coins.</summary>
    static PanelController Panels(Transform canvas)
    {
        // The PanelController lives on the canvas, and each panel built below is handed to it.
        var pc = canvas.gameObject.AddComponent<PanelController>();
        // The coin display sits at (3, 9), near the canvas's top edge, with its amount as a label.
        var coins = Ui("Coins", canvas, 3, 9).AddComponent<GameCurrency>();
        coins.CurrencyText = Label("Amount", coins.transform);
        pc.GameCurrencyPanel = coins;

        var shop = Panel<IAPPanel>("IAPPanel", canvas);
        // One buy button per pack, at x -2, 0, 2 and on; PackCoins is read with the same index, so
        // it needs at least as many entries as PackIds.
        for (int i = 0; i < shop.PackIds.Length; i++)
        {
            // The loop index is copied so each button buys its own pack, not the last value of i.
            int pack = i;
            Btn("Pack" + i, shop.transform, () => shop.BuyOnClick(pack), -2 + 2 * i, 0);
            // Find looks up the pack button just made by its name, so the coins label goes under
            // that button.
            Label("Coins", shop.transform.Find("Pack" + i), shop.PackCoins[i] + " coins");
        }
        // The close buttons at (3, 3) sit near the top right corner of the 8 by 8 panel.
        Btn("Close", shop.transform, shop.CloseOnClick, 3, 3);
        pc.IAPShop = shop;

        var buy = Panel<BuyBoostPanel>("BuyBoostPanel", canvas);
        buy.Icon = Ui("Icon", buy.transform, 0, 1).AddComponent<Image>();
        buy.NameText = Label("Name", buy.transform, "", 0, 2);
        buy.PriceText = Label("Price", buy.transform, "", 0, -1);
        // Buy and Close call the panel's own handlers.
        Btn("Buy", buy.transform, buy.BuyOnClick, 0, -2);
        Btn("Close", buy.transform, buy.OnClickClosePanel, 3, 3);
        pc.BuyBoost = buy;

        var over = Panel<GameOverPanel>("GameOverPanel", canvas);
        over.TitleText = Label("Title", over.transform, "", 0, 2);
        // The game-over panel's gift picture is the Coin picture.
        over.GiftSprite = Art.Blank("Coin");
        Btn("Map", over.transform, over.MapOnClick, -1, -2);
        Btn("Retry", over.transform, over.RetryOnClick, 1, -2);
        pc.GameOver = over;

        var gift = Panel<GiftPanel>("GiftPanel", canvas);
        gift.ItemDescription = Label("Description", gift.transform, "", 0, 1);
        gift.ItemImage = Ui("Item", gift.transform).AddComponent<Image>();
        Btn("Close", gift.transform, gift.CloseOnClick, 0, -2);
        pc.GiftPanel = gift;

        var instructions = Panel<InstructionsPanel>("InstructionsPanel", canvas);
        // The two instruction texts are labels, and the panel holds their objects as the parents
        // it shows.
        instructions.BringDownParent = Label("BringDown", instructions.transform, "Bring the keys down to the bottom").gameObject;
        instructions.BoostParent = Label("Boosts", instructions.transform, "Tap a boost, then the tile to use it on").gameObject;
        Btn("Close", instructions.transform, instructions.OnClickClosePanel, 3, 3);
        pc.InstructionsPanel = instructions;
        return pc;
    }

    /// <summary>The global ReferanceHandler's pictures (level buttons, stars, BubbleShooter's balls).</summary>
    static ReferanceHandler References(Transform parent)
    {
        var r = Go("ReferanceHandler", parent).AddComponent<ReferanceHandler>();
        // Seven ball pictures (Ball0 to Ball6), two star pictures, and seven text colours.
        r.Balls = Sprites("Ball", 7);
        r.Star = Sprites("Star", 2);
        r.TextColor = new[] { Color.white, Color.yellow, Color.red, Color.green, Color.blue, Color.gray, Color.black };
        // As in BlockBlastReferences, each public Sprite field gets a picture named after it; the
        // arrays set above are of another type and are not touched.
        foreach (var f in typeof(ReferanceHandler).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            f.SetValue(r, Art.Blank(f.Name));
        return r;
    }

    public static void Map()
    {
        MainCamera(10);
        ServicesIfMissing();
        var canvas = Ui("Canvas", null, 0, 0, 11, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        // The global reference handler sits under the canvas.
        References(canvas);

        var content = Ui("Content", canvas).transform;
        for (int i = 0; i < 3; i++)
        {
            // Three path pieces, each 6 tall, at y 0, 6 and 12, so they meet end to end; only the
            // first is marked Main.
            var path = Ui("Path" + i, content, 0, i * 6, 2, 6);
            path.AddComponent<Image>().sprite = Art.Blank("Path");
            path.AddComponent<PathColorSet>().Main = i == 0;
        }
        var cloud = Ui("Cloud", content, 0, 4, 2, 1);
        cloud.AddComponent<Image>().sprite = Art.Blank("Cloud");
        cloud.AddComponent<FloatingCloud>();
        var sparkle = Ui("Sparkle", content, 2, 2);
        sparkle.AddComponent<Image>().sprite = Art.Blank("Sparkle");
        sparkle.AddComponent<ShadeSparkle>();
        // MapDrag moves the content, and with it the paths, cloud and sparkle, between y -100 and
        // 0.
        var drag = canvas.gameObject.AddComponent<MapDrag>();
        drag.Content = content;
        drag.MinY = -100;
        drag.MaxY = 0;

        var button = Ui("LevelButton", canvas).AddComponent<LevelButton>();
        // The button's own click calls OnLevelClick, and its number label and three stars (at x
        // -1, 0 and 1) are children.
        button.ButtonImage = Btn("Button", button.transform, button.OnLevelClick);
        button.LevelNumber = Label("Number", button.transform);
        button.Stars = Enumerable.Range(0, 3).Select(i => Ui("Star" + i, button.transform, i - 1, -0.6f).AddComponent<Image>()).ToArray();
        button.UnusedStar = Color.gray;
        button.coin = Ui("Coin", button.transform, 0, 0.8f).transform;
        button.coin.gameObject.AddComponent<Image>().sprite = Art.Blank("Coin");
        button.ImageIndication = Ui("Indication", button.transform).AddComponent<Image>();
        button.ImageIndication.sprite = Art.Blank("Indication");
        // The level button is a hidden prefab; MapPositioner is given it and the content.
        button.gameObject.SetActive(false);
        var positioner = canvas.gameObject.AddComponent<MapPositioner>();
        positioner.LevelButtonPrefab = button;
        positioner.Content = content;

        var pc = Panels(canvas);
        // Built with no action, because the listener belongs to a component added to the button
        // afterwards.
        var mute = Btn("Mute", canvas, null, -4, 9);
        mute.gameObject.AddComponent<RegisterToMute>();
        mute.onClick.AddListener(mute.GetComponent<RegisterToMute>().MuteOnClick);
        // The same pattern: the component is added to the new button, then its method is hooked to
        // that button's click.
        var rate = Btn("RateUs", canvas, null, -2, 9).gameObject.AddComponent<RateUsScript>();
        rate.GetComponent<Button>().onClick.AddListener(rate.RateUsOnClick);
        rate.Offer = Label("Offer", rate.transform, "+50 coins").gameObject;
        rate.Offer.SetActive(false);
        // The new-version button hooks UpdateOnClick the same way.
        var update = Btn("NewVersion", canvas, null, 0, 9).gameObject.AddComponent<NewVersionButton>();
        update.GetComponent<Button>().onClick.AddListener(update.UpdateOnClick);
        var ad = Btn("CrossPromotionAd", canvas, null, 0, -8).gameObject.AddComponent<CrossPromotionAd>();
        // The ad draws through the button's own image, and its close button sits at (1, 1) inside
        // it.
        ad.img = ad.GetComponent<Image>();
        ad.GetComponent<Button>().onClick.AddListener(ad.OnClick);
        Btn("CloseAd", ad.transform, ad.OnClickExit, 1, 1);

        // The start-game panel has a level label, three stars at x -1, 0 and 1, and play and close
        // buttons.
        var start = Panel<StartGamePanel>("StartGamePanel", canvas);
        start.LevelText = Label("Level", start.transform, "", 0, 2);
        start.Stars = Enumerable.Range(0, 3).Select(i => Ui("Star" + i, start.transform, i - 1, 1).AddComponent<Image>()).ToArray();
        Btn("Play", start.transform, start.PlayOnClick, 0, -2);
        Btn("Close", start.transform, start.OnClickClosePanel, 3, 3);
        pc.StartGame = start;

        var exit = Panel<ExitGamePanel>("ExitGamePanel", canvas);
        Btn("MoreGames", exit.transform, exit.MoreGames, -1, -2);
        Btn("ExitGame", exit.transform, exit.ExitGame, 1, -2);
        Btn("Close", exit.transform, exit.OnClickClosePanel, 3, 3);
        pc.ExitGame = exit;
        // The exit button on the canvas shows the exit panel.
        Btn("Exit", canvas, exit.Show, 4, 9);
        // The shop opens only when no panel is current in the controller.
        Btn("Shop", canvas, () => { if (pc.CurrentlyIn == null) pc.IAPShop.Show(); }, 2, 9);
    }
}
