// BubbleShooter's scenes.
using System.Linq;
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>
    /// A level in play: the ball grid under the ceiling, the walls the aim bounces off, the shooter
    /// and its waiting ball, the boosts, super aim and the panels. Layers as the code reads them:
    /// 9 and 10 walls, 12 balls, 13 the bar above the top row.
    /// </summary>
    public static void BubbleShooterGame()
    {
        MainCamera(10);
        ServicesIfMissing();
        // The canvas is 11 by 20 and is the parent of the references, panels and buttons below, so
        // anything that looks for them under the canvas finds them.
        var canvas = Ui("Canvas", null, 0, 0, 11, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        // References returns the holder whose template fields are filled in below; its Balls
        // pictures are repainted further down.
        var refs = References(canvas);
        // The ball template goes on layer 12 with a circle collider and a kinematic Rigidbody2D,
        // so physics forces never move it and only code does.
        var ball = SpriteObject("Ball", refs.transform);
        ball.gameObject.layer = 12;
        ball.gameObject.AddComponent<CircleCollider2D>();
        ball.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        var b = ball.gameObject.AddComponent<Ball>();
        b.BallSprite = ball;
        b.FrontSprite = SpriteObject("Front", ball.transform);
        refs.BallPrefab = ball.gameObject;
        refs.FireballTrail = Add<TrailRenderer>("FireballTrail", refs.transform).gameObject;
        refs.BombTrail = Add<TrailRenderer>("BombTrail", refs.transform).gameObject;
        refs.BubbleExplode = Add<ParticleSystem>("BubbleExplode", refs.transform).gameObject;
        refs.BombExplode = Add<ParticleSystem>("BombExplode", refs.transform).gameObject;
        refs.ScoreText = Add<TextMesh>("ScoreText", refs.transform).gameObject;
        // One dot template serves both the reference holder and PlayerHandler.BallPathPrefab;
        // BallPathScript gets the two "PathDot" pictures.
        var dot = SpriteObject("PathDot", refs.transform, 0, 0, 0.2f, 0.2f);
        dot.gameObject.AddComponent<BallPathScript>().balls = Sprites("PathDot", 2);
        // All seven templates are switched off, so they neither draw nor show in a screen print.
        foreach (var prefab in new[] { refs.BallPrefab, refs.FireballTrail, refs.BombTrail, refs.BubbleExplode, refs.BombExplode, refs.ScoreText, dot.gameObject })
            prefab.SetActive(false);
        // The aim path takes the colour of the ball picture's centre: each colour's picture is filled with it.
        var colours = new[] { Color.clear, Color.blue, Color.green, Color.yellow, new Color(0.6f, 0.2f, 0.8f), Color.red, new Color(1, 0.5f, 0.8f) };
        // This indexes colours by ball index, so refs.Balls must have at most seven pictures.
        // Index 0 is clear, and, for example, picture 1 has every pixel set to blue, so any pixel
        // read from it is that colour.
        for (int i = 0; i < refs.Balls.Length; i++)
            refs.Balls[i].texture.SetPixels(Enumerable.Repeat(colours[i], refs.Balls[i].texture.GetPixels().Length).ToArray());

        // One GameManager object carries the pathfinding grid, the handlers and the bot, and later
        // also GameGrid and PlayerHandler.
        var manager = Go("GameManager");
        manager.AddComponent<A_pathfinding.Grid>();
        manager.AddComponent<GameHandler>();
        manager.AddComponent<GameEvents>();
        manager.AddComponent<InputHandler>();
        manager.AddComponent<BallsAnimations>();
        var bot = manager.AddComponent<BotHandler>();

        // The balls' parent is a child of this Grid object, so moving the Grid transform carries
        // every ball with it. The top edge is at y 8.5 and the lowest edge at y -6.
        var gridObject = Go("Grid");
        var movement = gridObject.AddComponent<GridMovement>();
        movement.TopEdge = Go("TopEdge", null, 0, 8.5f).transform;
        movement.LowestEdge = Go("LowestEdge", null, 0, -6).transform;
        var grid = manager.AddComponent<GameGrid>();
        grid.BallsParent = Go("Balls", gridObject.transform).transform;
        // The bar's box collider is 13 by 1, the same size as its sprite, on layer 13.
        var top = SpriteObject("TopBar", null, 0, 0, 13, 1);
        top.gameObject.layer = 13;
        top.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(13, 1);
        grid.TopBar = top.transform;
        // The left wall is on layer 9 with side -1, and the right wall is on layer 10 with side
        // +1.
        grid.LeftCollider = Wall("LeftWall", 9, -1);
        grid.RightCollider = Wall("RightWall", 10, 1);

        var player = manager.AddComponent<PlayerHandler>();
        // The shooting ball sits at (0, -7.5) and the waiting ball at (-2.5, -8.5); the switch
        // finger at (-2, -9) is next to the waiting ball.
        player.ShootingBallPos = Go("ShootingBallPos", null, 0, -7.5f).transform;
        player.WaitingBallPos = Go("WaitingBallPos", null, -2.5f, -8.5f).transform;
        // The trail starts off; it is shown only while something turns it on.
        player.BallTrail = Add<TrailRenderer>("BallTrail").gameObject;
        player.BallTrail.SetActive(false);
        player.BallPathParent = Go("BallPath").transform;
        player.BallPathPrefab = dot.gameObject;
        player.SwitchBallFinger = SpriteObject("SwitchBallFinger", null, -2, -9).gameObject;
        player.SwitchBallFinger.AddComponent<FingerScript>().Range = 0.3f;

        // RetryScene names this very method's scene, so retrying from the game-over panel loads
        // this level again.
        var pc = Panels(canvas);
        ((GameOverPanel)pc.GameOver).RetryScene = "BubbleShooterGame";
        var gui = canvas.gameObject.AddComponent<GameGui>();
        Btn("Menu", canvas, gui.OnClickMenu, -5, 9);
        gui.ScoreText = Label("Score", canvas, "0", -3, 9);
        // The star bar starts empty, with a fill of 0.
        gui.StarBar = Ui("StarBar", canvas, 0, 9, 4, 0.4f).AddComponent<Image>();
        gui.StarBar.sprite = Art.Blank("StarBar");
        gui.StarBar.fillAmount = 0;
        gui.StarsBarParents = new Transform[3];
        // At 20%, 45% and 85% of the bar, where UpdateStarsBar gives each star.
        var starX = new[] { -1.2f, -0.2f, 1.4f };
        // The bar is 4 wide about x 0, so it runs from -2 to 2 measured from its centre. That puts
        // 20% at -2 + 0.8 = -1.2, 45% at -0.2 and 85% at 1.4.
        for (int i = 0; i < 3; i++)
        {
            gui.StarsBarParents[i] = Ui("Star" + i, gui.StarBar.transform, starX[i], 0, 0.5f, 0.5f).transform;
            gui.StarsBarParents[i].gameObject.AddComponent<Image>().sprite = Art.Blank("Star");
        }
        // Moves is a world TextMesh at (1.8, -8.6), not a UI label, so it takes no canvas layout.
        gui.MovesText = Add<TextMesh>("Moves", null, 1.8f, -8.6f);
        // The switch button gets no position, and its Spin child is what GameGui turns.
        var swap = Btn("SwitchBall", canvas, player.SwitchBallOnClick);
        gui.SwitchBallButton = (RectTransform)swap.transform;
        gui.SpinnigSwitch = (RectTransform)Ui("Spin", swap.transform).transform;
        // The bomb goes on the left and the super ball on the right. The two Pos transforms at x
        // -4.5 and 4.5, y -8.5, are separate points handed to GameGui.
        gui.BoostLeft = Boost("Bomb", canvas, BoostGui.BoostType.Bomb);
        gui.BoostRight = Boost("SuperBall", canvas, BoostGui.BoostType.SuperBall);
        gui.BoostLeftPos = Go("BoostLeftPos", null, -4.5f, -8.5f).transform;
        gui.BoostRightPos = Go("BoostRightPos", null, 4.5f, -8.5f).transform;

        // The Super Aim button does not buy anything itself; it opens this panel through
        // ShowOnClick. The panel's plus icon sits on the button, at its upper right.
        var upgrade = Panel<BuyUpgradePanel>("BuyUpgradePanel", canvas);
        Label("Name", upgrade.transform, "Super Aim", 0, 2);
        Label("Price", upgrade.transform, "4", 0, -1);
        Btn("Buy", upgrade.transform, upgrade.BuyOnClick, 0, -2);
        Btn("Close", upgrade.transform, upgrade.OnClickClose, 3, 3);
        var aim = Btn("SuperAim", canvas, upgrade.ShowOnClick);
        gui.BoostDown = (RectTransform)aim.transform;
        upgrade.PlusIcon = Ui("Plus", aim.transform, 0.4f, 0.4f, 0.3f, 0.3f);
        upgrade.PlusIcon.AddComponent<Image>().sprite = Art.Blank("Plus");

        // These panels are added to pc after Panels() returns. The pause panel's Map button
        // borrows the game-over panel's MapOnClick.
        pc.StartPlayPop = Panel<MenuPanel>("StartPlayPop", canvas);
        Label("Text", pc.StartPlayPop.transform, "Pop all the bubbles!");
        pc.PauseGame = Panel<MenuPanel>("PauseGame", canvas);
        Btn("Resume", pc.PauseGame.transform, pc.PauseGame.OnClickClosePanel, 0, 0);
        Btn("Map", pc.PauseGame.transform, ((GameOverPanel)pc.GameOver).MapOnClick, 0, -2);
        var noMoves = Panel<NoMovesPanel>("NoMovesPanel", canvas);
        // The text is built once from the panel's static amount and price, so changing them later
        // leaves the label as it is.
        Label("Text", noMoves.transform, "Out of moves! " + NoMovesPanel.MoreMovesAmount + " more for " + NoMovesPanel.MoreMovesPrice + " coins?", 0, 2);
        Btn("MoreMoves", noMoves.transform, noMoves.MoreMovesOnClick, -1, -2);
        Btn("NoThanks", noMoves.transform, noMoves.NoThanksOnClick, 1, -2);
        pc.NoMoreMoves = noMoves;

        // The button that goes back to the editor is at (5, 8) and is kept as the bot's field.
        bot.BackToEditorButton = Btn("BackToEditor", canvas, bot.BackToEditorOnClick, 5, 8).gameObject;
    }

    /// <summary>
    /// The level builder: the grid of cells on the left (drag a rectangle or click cells, Shift
    /// adds), on the right the type buttons Main0-Main9 and Sub0-Sub2, the level's number, scores
    /// and moves, FromWeb, and Save, Load, Play and BotTest.
    /// </summary>
    public static void BubbleShooterBuilder()
    {
        // BuilderCanvas adds the reference holder before BuilderGrid runs, which needs it, because
        // the cell template looks that holder up under the canvas.
        var canvas = BuilderCanvas();
        // cell.SelectBubbleCell is the extension method below, turned into a delegate bound to
        // that cell.
        BuilderGrid(canvas, cell => cell.SelectBubbleCell);
        // LevelBuilderMouseInput is added here; the cell buttons reach it through its static
        // instance, so it must exist before any cell is clicked.
        var input = canvas.gameObject.AddComponent<LevelBuilderMouseInput>();
        input.canvas = (RectTransform)canvas;
        input.lines = SelectionLines(canvas);
        canvas.gameObject.AddComponent<SaveAndReadFromFile>();
        canvas.gameObject.AddComponent<WebLevelsRequest>();

        var handler = canvas.gameObject.AddComponent<LevelBuilderHandler>();
        var names = new[] { "Empty", "Blue", "Green", "Yellow", "Purple", "Red", "Pink", "Block", "Ice", "Spike" };
        for (int i = 0; i < names.Length; i++)
        {
            int type = i;
            // There are five buttons per row at x 2, 4.2, 6.4, 8.6 and 10.8, with row 0 at y 20
            // and row 1 at y 18. For example, i = 7 (Block) gives x = 2 + 2 × 2.2 = 6.4 and y = 20
            // − 2 = 18. The lambda captures the copy type, because the loop's i is shared and
            // would read 10 by click time.
            Label("Name", Btn("Main" + i, canvas, () => handler.SetCellMainTypeOnClick(type), 2 + i % 5 * 2.2f, 20 - i / 5 * 2).transform, names[i]);
        }
        names = new[] { "None", "Question", "Cream" };
        for (int i = 0; i < names.Length; i++)
        {
            int type = i;
            // The sub-type row is at y 15, at x 2, 4.2 and 6.4, with the same per-button copy of
            // i.
            Label("Name", Btn("Sub" + i, canvas, () => handler.SetCellSubTypeOnClick(type), 2 + i * 2.2f, 15).transform, names[i]);
        }
        // Each field has its label at x 3 and a 3-by-1 box at x 7 on the same row, starting with
        // the given text.
        InputField Field(string name, float y, string text)
        {
            Label(name + "Label", canvas, name, 3, y);
            var f = Ui(name, canvas, 7, y, 3, 1).AddComponent<InputField>();
            f.text = text;
            return f;
        }
        handler.LevelInputField = Field("Level", 12, "");
        // The rows step 1.5 down from y 12. The three score thresholds default to 600, 400 and
        // 200, and both move limits default to 20.
        handler.ScoreThreeInputField = Field("Score3", 10.5f, "600");
        handler.ScoreTwoInputField = Field("Score2", 9, "400");
        handler.ScoreOneInputField = Field("Score1", 7.5f, "200");
        handler.MovesMaxInputField = Field("MovesMax", 6, "20");
        handler.MovesMinInputField = Field("MovesMin", 4.5f, "20");
        var web = Ui("FromWeb", canvas, 3, 3).AddComponent<Toggle>();
        // Every change of the toggle is written straight to handler.FromWeb.
        web.onValueChanged.AddListener(on => handler.FromWeb = on);
        Label("Label", web.transform, "From web");
        Btn("Save", canvas, handler.SaveLevel, 2, 1);
        Btn("Load", canvas, handler.LoadLevel, 4.2f, 1);
        Btn("Play", canvas, handler.PlayLevel, 6.4f, 1);
        Btn("BotTest", canvas, handler.BotTestLevel, 8.6f, 1);
    }

    /// <summary>
    /// This forwards to the static LevelBuilderMouseInput instance, not to a field of the cell.
    /// </summary>
    static void SelectBubbleCell(this BrickBreaker.LevelBuilderBrickCell cell) => LevelBuilderMouseInput.instance.SelectCell(cell);

    /// <summary>The builders' camera and canvas, and the ReferanceHandler their cells draw with.</summary>
    static Transform BuilderCanvas()
    {
        MainCamera(24);
        var canvas = Ui("Canvas", null, 0, 0, 27, 48).transform;
        canvas.gameObject.AddComponent<Canvas>();
        // The returned holder is not kept; BuilderGrid finds it under the canvas instead.
        References(canvas);
        return canvas;
    }

    /// <summary>
    /// The grid of cells the builders share. A cell's button selects it, as its inspector's
    /// onClick does: the call is bound to the cell itself, so each copy selects itself.
    /// </summary>
    static LevelBuilderGrid BuilderGrid(Transform canvas, System.Func<BrickBreaker.LevelBuilderBrickCell, UnityEngine.Events.UnityAction> select)
    {
        // The grid's cells go under Cells, 10 by 43, at x -7, on the left of the canvas.
        var grid = canvas.gameObject.AddComponent<LevelBuilderGrid>();
        grid.CellsParent = (RectTransform)Ui("Cells", canvas, -7, 0, 10, 43).transform;
        var prefab = Ui("Cell", canvas);
        var cell = prefab.AddComponent<BrickBreaker.LevelBuilderBrickCell>();
        cell.main = prefab.AddComponent<Image>();
        // GetComponentInChildren(true) also finds an inactive holder. The empty picture is tinted
        // gray.
        cell.main.sprite = canvas.GetComponentInChildren<ReferanceHandler>(true).EditorEmpty;
        cell.main.color = Color.gray;
        // select is called once, with the template's own cell component.
        prefab.AddComponent<Button>().onClick.AddListener(select(cell));
        cell.front = Ui("Front", prefab.transform).AddComponent<Image>();
        cell.front.gameObject.SetActive(false);
        cell.SelectedIndicator = Ui("Selected", prefab.transform).AddComponent<Image>().gameObject;
        cell.SelectedIndicator.GetComponent<Image>().sprite = Art.Blank("Selected");
        cell.SelectedIndicator.SetActive(false);
        // The template is inactive, with its front and selection marker hidden too, and is handed
        // to the grid as prefab.
        prefab.SetActive(false);
        grid.prefab = prefab;
        return grid;
    }

    /// <summary>The four sides of the selection rectangle.</summary>
    static Image[] SelectionLines(Transform canvas) =>
        Enumerable.Range(0, 4).Select(i =>
        {
            // The lines are hidden until there is a selection rectangle to draw.
            var line = Ui("Line" + i, canvas).AddComponent<Image>();
            line.sprite = Art.Blank("Line");
            line.gameObject.SetActive(false);
            return line;
        }).ToArray();

    /// <summary>A wall collider whose inner face lies on its position, outside the play area on the given side.</summary>
    static Transform Wall(string name, int layer, float side)
    {
        var g = Go(name);
        g.layer = layer;
        // The box is 1 wide and 60 tall and is shifted half its width toward side. With side -1,
        // the box spans x − 1 to x, so its right face lies on the position; with side +1, it spans
        // x to x + 1.
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(1, 60);
        c.offset = new Vector2(side * 0.5f, 0);
        return g.transform;
    }

    /// <summary>A boost button: its charge fill, the glow shown when ready, the plus (buy) sign and the hint finger.</summary>
    static RectTransform Boost(string name, Transform canvas, BoostGui.BoostType type)
    {
        // The button is made with no handler, because the handler is a method of BoostGui, which
        // exists only after the next line.
        var btn = Btn(name, canvas, null);
        var boost = btn.gameObject.AddComponent<BoostGui>();
        btn.onClick.AddListener(boost.BoostOnClick);
        boost.boostType = type;
        boost.Fill = Ui("Fill", btn.transform).AddComponent<Image>();
        boost.Fill.sprite = Art.Blank("Fill");
        // The charge fill starts at 0, and the glow and the finger start hidden.
        boost.Fill.fillAmount = 0;
        boost.Effect = Ui("Effect", btn.transform).AddComponent<Image>();
        boost.Effect.sprite = Art.Blank("Glow");
        boost.Effect.gameObject.SetActive(false);
        boost.Plus = Ui("Plus", btn.transform, 0.4f, 0.4f).AddComponent<Image>().gameObject;
        boost.Plus.GetComponent<Image>().sprite = Art.Blank("Plus");
        boost.Finger = SpriteObject("Finger", btn.transform, 0, 0.8f).gameObject;
        boost.Finger.AddComponent<FingerScript>().Range = 0.3f;
        boost.Finger.SetActive(false);
        return (RectTransform)btn.transform;
    }
}
