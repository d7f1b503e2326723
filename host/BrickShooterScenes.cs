// BrickShooter's scenes: the game (a 7 by 9 cell board of one world unit a cell, centred on the
// origin, the launcher under it and the boosts below) and the level builder.
using System.Linq;
using BrickShooter;
using BrickShooter.Builder;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    // Layers: the side and top walls 9, the bottom 11 (a ball that reaches it is back), blocks 15.
    const int WallLayer = 9, BottomLayer = 11, BlockLayer = 15;

    /// <summary>The effects (drawn by nothing but their state) and a picture per block type.</summary>
    static BrickShooterAssets BrickShooterArt()
    {
        // The assets object holds the effect prefabs as inactive children and a picture for each
        // block type.
        var a = Go("BrickShooterAssets").AddComponent<BrickShooterAssets>();
        // An effect is an inactive child carrying only a ParticleSystem.
        GameObject Effect(string name)
        {
            var g = Go(name, a.transform);
            g.AddComponent<ParticleSystem>();
            g.SetActive(false);
            return g;
        }
        // A popup is an inactive child with a TextMesh showing the given text and a
        // ShowTextEffect.
        GameObject Popup(string name, string text)
        {
            var g = Go(name, a.transform);
            g.AddComponent<TextMesh>().text = text;
            g.AddComponent<ShowTextEffect>();
            g.SetActive(false);
            return g;
        }
        a.SmallExplosion = Effect("SmallExplosion");
        a.StarExplosion = Effect("StarExplosion");
        a.BombExplosion = Effect("BombExplosion");
        a.LineExplosion = Effect("LineExplosion");
        a.BombBoost = SpriteObject("BombBoost", a.transform).gameObject;
        // The bomb boost picture is scaled down to 0.3 and kept hidden.
        a.BombBoost.transform.localScale = Vector3.one * 0.3f;
        a.BombBoost.SetActive(false);
        a.ExtraMove = Popup("ExtraMove", "+1 move");
        a.DoubleDamage = Popup("DoubleDamage", "x2 damage");
        // One 2.56 by 2.56 picture per BlockType name, in the order Enum.GetNames returns, which
        // is by value.
        a.BlockSprites = System.Enum.GetNames(typeof(Block.BlockType)).Select(n => Art.Blank(n, 2.56f, 2.56f)).ToArray();
        return a;
    }

    /// <summary>One block prefab per type, in type order from Block: a 2.56 unit picture and its polygon.</summary>
    static GameObject[] BlockPrefabs(BrickShooterAssets art)
    {
        // Fifteen slots for types 1 to 15: type t goes to slot t - 1, so type 0 has no prefab.
        var prefabs = new GameObject[15];
        for (int t = 1; t <= 15; t++)
        {
            var type = (Block.BlockType)t;
            var g = Go(type.ToString());
            g.AddComponent<SpriteRenderer>().sprite = art.GetSprite(type);
            // Blocks are on layer 15, which is in the masks of the balls and of the input.
            g.layer = BlockLayer;
            var poly = g.AddComponent<PolygonCollider2D>();
            var shape = g.AddComponent<BlockCollider>();
            shape.Polycol = poly;
            Block b;
            // The special types get their own Block subclass, and every other type gets a plain
            // Block.
            switch (type)
            {
                case Block.BlockType.BlockProjectile: b = g.AddComponent<BlockProjectile>(); break;
                case Block.BlockType.BlockStop: b = g.AddComponent<BlockStopper>(); break;
                case Block.BlockType.BlockGift: b = g.AddComponent<BlockGift>(); break;
                case Block.BlockType.Area9:
                case Block.BlockType.Horizontal:
                case Block.BlockType.Vertical:
                    var e = g.AddComponent<BlockExplode>();
                    // A 3 by 3 area, the whole row, the whole column.
                    e.destroyWidth = type == Block.BlockType.Area9 ? 3 : type == Block.BlockType.Horizontal ? 14 : 1;
                    e.destroyHighet = type == Block.BlockType.Area9 ? 3 : type == Block.BlockType.Horizontal ? 1 : 18;
                    b = e;
                    break;
                default: b = g.AddComponent<Block>(); break;
            }
            b.type = type;
            b.blockCollider = shape;
            // The small blocks keep a half-size square of their own.
            if (type == Block.BlockType.Block2 || type == Block.BlockType.Block2Spin)
                poly.points = new[] { new Vector2(-0.64f, 0.64f), new Vector2(0.64f, 0.64f), new Vector2(0.64f, -0.64f), new Vector2(-0.64f, -0.64f) };
            // The speeds are set on every prefab, but only Block2Spin turns (90 a second about z)
            // and only MoveBlock moves (1 along x).
            b.IsRotating = type == Block.BlockType.Block2Spin;
            b.RotateSpeed = new Vector3(0, 0, 90);
            b.IsMoving = type == Block.BlockType.MoveBlock;
            b.MoveSpeed = new Vector3(1, 0, 0);
            g.SetActive(false);
            prefabs[t - 1] = g;
        }
        return prefabs;
    }

    /// <summary>
    /// Builds an inactive ball prefab of the given size and damage, with start speed 12 and six
    /// numbered pictures, name0 to name5.
    /// </summary>
    static Projectile BallPrefab(string name, int damage, float size)
    {
        var s = SpriteObject(name, null, 0, 0, size, size);
        s.gameObject.AddComponent<TrailRenderer>();
        var p = s.gameObject.AddComponent<Projectile>();
        p.StartSpeed = 12;
        p.StartDamage = damage;
        p.balls = Sprites(name, 6);
        p.TrailMaterial = new Material();
        // Walls, bottom and blocks: (1 << 9) | (1 << 11) | (1 << 15) = 512 + 2048 + 32768 = 35328.
        p.mask = (1 << WallLayer) | (1 << BottomLayer) | (1 << BlockLayer);
        s.gameObject.SetActive(false);
        return p;
    }

    /// <summary>A board edge; the board gives it its wall collider. A side's first child is the wall's picture.</summary>
    static RectTransform Spot(string name, Transform canvas, float x, float y, int layer)
    {
        // The layer goes on the spot itself; the wall picture child is 0.2 wide and 9 tall.
        var spot = (RectTransform)Ui(name, canvas, x, y).transform;
        spot.gameObject.layer = layer;
        Ui("Wall", spot, 0, 0, 0.2f, 9).AddComponent<Image>().sprite = Art.Blank("Wall");
        return spot;
    }

    static GameObject BoostButton(string name, Transform parent, BoostsHandler boosts, int index, float x)
    {
        // The index passed to BoostOnClick picks the boost; the plus sign, the count and the V
        // mark all sit at (0.4, 0.4) on the button.
        var b = Btn(name, parent, () => boosts.BoostOnClick(index), x, 0);
        Ui("Image - Plus", b.transform, 0.4f, 0.4f).AddComponent<Image>().sprite = Art.Blank("Plus");
        Label("Text - ObjectiveCount", b.transform, "", 0.4f, 0.4f);
        Ui("Image - V", b.transform, 0.4f, 0.4f).AddComponent<Image>().sprite = Art.Blank("V");
        return b.gameObject;
    }

    /// <summary>The level GameHandler.LevelJson holds: board, launcher, boosts, magnet and the moves, score and collect counts.</summary>
    public static void BrickShooterGame()
    {
        // Started on its own, the scene plays level 1, as the map would.
        if (GameHandler.LevelJson == null)
        {
            // Level 1 is read and parsed into LevelJson, and LevelNumber is set to match.
            GameHandler.LevelJson = SimpleJSON.JSON.Parse(SaveAndReadFromFile.ReadFile(1, "")).AsObject;
            GameHandler.LevelNumber = 1;
        }
        MainCamera(10);
        ServicesIfMissing();
        // This canvas is 11.25 units wide, wider than the 11 of the other scenes.
        var canvas = Ui("Canvas", null, 0, 0, 11.25f, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        var references = References(canvas);
        var number = Go("ScoreText");
        number.AddComponent<TextMesh>();
        number.AddComponent<MeshRenderer>();
        // The score-number prefab has a TextMesh, a renderer and a TextNumber with an empty blacks
        // array; it waits hidden in the references.
        number.AddComponent<TextNumber>().blacks = new TextMesh[0];
        number.SetActive(false);
        references.ScoreText = number;
        var art = BrickShooterArt();

        var game = Add<GameHandler>("GameHandler");
        // Moves, score and collect labels in a row at y 6, at x -3, 0 and 3.
        game.MovesText = Label("Moves", canvas, "", -3, 6);
        game.ScoreText = Label("Score", canvas, "", 0, 6);
        game.CollectText = Label("Collect", canvas, "", 3, 6);

        var board = Add<Board>("Board");
        board.Canvas = (RectTransform)canvas;
        board.GridParent = Go("Grid").transform;
        board.BlocksPrefabs = BlockPrefabs(art);
        // Spots at y ±4.5 and x ±3.5 frame a 9-tall, 7-wide board; the bottom alone is on layer
        // 11.
        board.TopSpot = Spot("TopSpot", canvas, 0, 4.5f, WallLayer);
        board.BottomSpot = Spot("BottomSpot", canvas, 0, -4.5f, BottomLayer);
        board.LeftSpot = Spot("LeftSpot", canvas, -3.5f, 0, WallLayer);
        board.RightSpot = Spot("RightSpot", canvas, 3.5f, 0, WallLayer);

        // The launcher sits at (0, -4), just above the bottom spot at -4.5, and its size is taken
        // from its own sprite.
        var shooter = SpriteObject("Shooter", null, 0, -4).gameObject.AddComponent<Shooter>();
        shooter.SizeRef = shooter.GetComponent<SpriteRenderer>();
        shooter.FirePos = Go("FirePos", shooter.transform).transform;
        shooter.ShootDelay = 0.1f;
        shooter.BallPathParent = Go("BallPath").transform;
        var dot = SpriteObject("PathDot", null, 0, 0, 0.15f, 0.15f);
        // The aim path is drawn with hidden 0.15 dot prefabs under BallPath.
        dot.gameObject.AddComponent<BallPathScript>().balls = new[] { dot.sprite };
        dot.gameObject.SetActive(false);
        shooter.BallPathPrefab = dot.gameObject;
        // Three balls with damage 1, 2 and 3; the super ball is larger, at 0.35.
        shooter.ProjectilePrefab = BallPrefab("Ball", 1, 0.25f).gameObject;
        shooter.ProjectilePrefab2 = BallPrefab("Ball2", 2, 0.25f).gameObject;
        shooter.ProjectilePrefab3 = BallPrefab("SuperBall", 3, 0.35f).gameObject;
        shooter.ballsCount = Ui("BallsCount", canvas).AddComponent<BallsCount>();
        shooter.ballsCount.txt = shooter.ballsCount.gameObject.AddComponent<Text>();
        shooter.ballsCount.gameObject.SetActive(false);
        // The magnet button calls GameHandler's MagnetOnClick, carries the shooter's MagnetButton,
        // and starts hidden.
        var magnet = Btn("Magnet", canvas, game.MagnetOnClick, 4.5f, -4);
        shooter.magnet = magnet.gameObject.AddComponent<MagnetButton>();
        magnet.gameObject.SetActive(false);

        var bottom = Ui("BottomPanel", canvas, 0, -7, 11, 2);
        shooter.bottomPanel = bottom.AddComponent<BottomPanel>();
        var boosts = Add<BoostsHandler>("BoostsHandler");
        // Boost buttons with indexes 1, 2 and 3 at x -3, 0 and 3 in the bottom panel.
        boosts.Ball3Parent = BoostButton("SuperBall", bottom.transform, boosts, 1, -3);
        boosts.BombParent = BoostButton("Bomb", bottom.transform, boosts, 2, 0);
        boosts.AimParent = BoostButton("SuperAim", bottom.transform, boosts, 3, 3);

        // The input's mask is the same three layers the balls hit.
        Add<InputHandler>("InputHandler").mask = (1 << WallLayer) | (1 << BottomLayer) | (1 << BlockLayer);

        ((GameOverPanel)Panels(canvas).GameOver).RetryScene = "BrickShooterGame";
    }

    /// <summary>
    /// The 7 by 25 grid on the left (cells of 0.7), the type buttons (named by block type), the
    /// level, moves and score fields and the builder's buttons on the right. The Bot object wakes
    /// only when BotPlay is pressed, and then goes on into the game.
    /// </summary>
    public static void BrickShooterBuilder()
    {
        MainCamera(10);
        ServicesIfMissing();
        var canvas = Ui("Canvas", null, 0, 0, 11.25f, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        var art = BrickShooterArt();
        // The builder adds its event override, file reader and level generator as objects of their
        // own.
        Go("OverRideEvents").AddComponent<BrickShooterOverrideEvents>();
        Go("SaveAndReadFromFile").AddComponent<SaveAndReadFromFile>();
        Go("RandomLevelGenerater").AddComponent<RandomLevelGenerater>();

        var input = Go("LevelBuilderInput").AddComponent<LevelBuilderInput>();
        input.canvas = (RectTransform)canvas;
        // Four selection line images, hidden at the start.
        input.lines = Enumerable.Range(0, 4).Select(i => Ui("Line" + i, canvas).AddComponent<Image>()).ToArray();
        foreach (var line in input.lines) line.gameObject.SetActive(false);

        var cell = Ui("Cell", canvas).AddComponent<LevelBuilderCell>();
        cell.main = Ui("Main", cell.transform).AddComponent<Image>();
        cell.front = Ui("Front", cell.transform).AddComponent<Image>();
        cell.SelectedIndicator = Ui("Selected", cell.transform).AddComponent<Image>().gameObject;
        cell.SelectedIndicator.GetComponent<Image>().sprite = Art.Blank("Selected");
        cell.SelectedIndicator.SetActive(false);
        // The cell prefab lies on the canvas and is deactivated itself; EditorEmpty is the picture
        // it is given for an empty cell.
        cell.EditorEmpty = Art.Blank("EditorEmpty");
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.OnClick);
        cell.gameObject.SetActive(false);

        var handler = Go("LevelBuilderHandler").AddComponent<LevelBuilderHandler>();
        handler.prefab = cell.gameObject;
        // 4.9 by 17.5 units gives the 7 by 25 grid of 0.7 cells: 7 × 0.7 = 4.9 and 25 × 0.7 =
        // 17.5.
        handler.CellsParent = (RectTransform)Ui("Cells", canvas, -2, 0, 4.9f, 17.5f).transform;
        // Each field is 2 by 0.6 at x 4, with its name as a label 1.5 to its left.
        InputField Field(string name, float y)
        {
            var f = Ui(name, canvas, 4, y, 2, 0.6f).AddComponent<InputField>();
            Label("Label", f.transform, name, -1.5f, 0);
            return f;
        }
        handler.LevelInputField = Field("Level", 8);
        handler.MovesInputField = Field("Moves", 7);
        handler.ScoreInputField = Field("Score", 6);
        handler.UserInputField = Field("User", 5);
        handler.WebLevelInputField = Field("WebLevel", 4);
        handler.RawStart = 10;
        // The bot plays one level, starting with level 1.
        handler.BotLevelStart = 1;
        handler.BotLevelCount = 1;

        var names = System.Enum.GetNames(typeof(Block.BlockType));
        for (int i = 0; i < names.Length; i++)
        {
            // The name's index is copied per iteration so each button passes its own type.
            int type = i;
            // Two buttons a row: even indexes at x 2 and odd ones at x 4, each pair 0.6 lower;
            // index 3 lands at (4, 1.9).
            Btn(names[i], canvas, () => handler.SetCellMainTypeOnClick(type), 2 + 2 * (i % 2), 2.5f - 0.6f * (i / 2));
        }
        Btn("Save", canvas, () => handler.SaveLevel(), 2, -3);
        Btn("Load", canvas, handler.LoadLevel, 4, -3);
        Btn("PlayLevel", canvas, handler.PlayLevel, 2, -4);
        Btn("Random", canvas, () => RandomLevelGenerater.instance.Random(), 4, -4);
        Btn("CreateRawLevels", canvas, handler.CreateRawLevels, 2, -5);

        var bot = Go("Bot").AddComponent<Bot>();
        bot.gameObject.SetActive(false);
        // The bot object is activated first and then BotPlay is called on it.
        Btn("BotPlay", canvas, () => { bot.gameObject.SetActive(true); bot.BotPlay(); }, 4, -5);
    }
}
