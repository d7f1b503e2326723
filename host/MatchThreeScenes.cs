// MatchThree's scenes: the game (the top bar, the 9×12 board, the boosts in the bottom panel) and
// the builder (the 9×12 grid of cells, the rules and objectives fields, the type buttons, and the
// bot tester, which outlives the scene).
using System.Linq;
using MatchThree;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>
    /// The order here is the order of ReferanceHandler.Items, and each name is also the name of its
    /// blank picture.
    /// </summary>
    static readonly string[] MatchThreeColors = { "Red", "Yellow", "Green", "Blue", "Purple", "Orange" };

    public static void MatchThreeGame()
    {
        MainCamera(10);
        ServicesIfMissing();
        // Started on its own, without the map: level 1.
        if (GameHandler.LevelJson == null)
        {
            // LevelJson is static, so a level that another scene has already set is kept, and file
            // 1 is read only when none is set.
            GameHandler.LevelJson = JSON.Parse(SaveAndReadFromFile.ReadFile(1, Application.dataPath + "/Resources/Json/")).AsObject;
            GameHandler.LevelNumber = 1;
        }
        var canvas = Ui("Canvas", null, 0, 0, 11, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        var pc = Panels(canvas);
        ((GameOverPanel)pc.GameOver).RetryScene = "MatchThreeGame";
        MatchThreeReferences(canvas);
        // What the code instantiates; the tile and border are copied active, the rest the code activates.
        var prefabs = Go("Prefabs");
        // Prefabs is inactive, so the templates under it neither draw nor update while they wait
        // to be copied.
        prefabs.SetActive(false);

        // The board is 9 by 12, matching the grid size, and is its own BoardParent.
        var board = Ui("Board", canvas, 0, 0, 9, 12).AddComponent<Board>();
        board.BoardParent = (RectTransform)board.transform;
        var tile = SpriteObject("Tile", prefabs.transform);
        board.TilePrefab = tile.gameObject;
        tile.gameObject.AddComponent<Tile>().TileImage = tile;
        board.EmptyImage = SpriteObject("Border", prefabs.transform).gameObject;

        var handler = Add<GameHandler>("GameHandler");
        handler.DistanceDelay = 0.05f;
        handler.MoveDownSpeed = 8;
        var piece = SpriteObject("Piece", prefabs.transform);
        // The piece is switched off on itself as well as through its parent, so copies of it start
        // inactive.
        piece.gameObject.SetActive(false);
        piece.gameObject.AddComponent<MatchThree.PlayObject>().Renderer = piece;
        handler.PlayObjectPrefab = piece.gameObject;

        var top = Ui("TopBar", canvas, 0, 8.75f, 11, 2.5f);
        handler.TopBar = top;
        handler.MovesText = Label("Moves", top.transform, "", -4, 0);
        handler.ScoreText = Label("Score", top.transform, "", 4, 0.5f);
        // Star1 to Star3 sit at x 3, 4 and 5, at y -0.6 under the top bar.
        handler.StarsUI = Enumerable.Range(0, 3).Select(i => Ui("Star" + (i + 1), top.transform, 3 + i, -0.6f).AddComponent<Image>()).ToArray();
        var objectives = top.AddComponent<LevelObjectives>();
        // There are four slots at x -1.5, -0.3, 0.9 and 2.1. Each slot adds its image and its
        // count label in the same turn, so index i of both lists is the same slot.
        for (int i = 0; i < 4; i++)
        {
            var slot = Ui("Objective" + (i + 1), top.transform, -1.5f + i * 1.2f, 0);
            objectives.ObjectivesImagesUI.Add(slot.AddComponent<Image>());
            objectives.ObjectivesTextsUI.Add(Label("Count", slot.transform, "", 0, -0.7f));
        }

        var bottom = Ui("BottomPanel", canvas, 0, -8.75f, 11, 2.5f);
        var boosts = bottom.AddComponent<BoostsHandler>();
        var names = new[] { "Wand", "Hammer", "Brush" };
        // The buttons sit at x -3, 0 and 3. The text, plus and V arrays are built from this array
        // in order, so index i in each refers to the same button, and Count and Plus share one
        // spot.
        boosts.BoostsButtons = names.Select((n, i) => Btn(n, bottom.transform, null, -3 + 3 * i, 0)).ToArray();
        boosts.BoostsTexts = boosts.BoostsButtons.Select(b => Label("Count", b.transform, "", 0.6f, -0.6f)).ToArray();
        boosts.BoostsPlus = boosts.BoostsButtons.Select(b => Label("Plus", b.transform, "+", 0.6f, -0.6f).gameObject).ToArray();
        boosts.BoostsV = boosts.BoostsButtons.Select(b => Label("V", b.transform, "selected", 0, -0.6f).gameObject).ToArray();
        boosts.BoostAnimator = Add<Animator>("BoostAnimator", canvas);
        Btn("BoostsInfo", bottom.transform, boosts.ShowBoostsInstructions, 4.5f, 0);
    }

    public static void MatchThreeBuilder()
    {
        MainCamera(10);
        ServicesIfMissing();
        var canvas = Ui("Canvas", null, 0, 0, 11, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        MatchThreeReferences(canvas);
        var prefabs = Go("Prefabs");
        prefabs.SetActive(false);

        var bot = Go("BotTester");
        bot.AddComponent<SaveAndReadFromFile>();
        bot.AddComponent<BotTester>();
        Add<MatchThree.Builder.RandomLevelGenerater>("RandomLevelGenerater");

        // The cell template lives under the inactive Prefabs object and selects itself through its
        // own OnClick.
        var cell = Ui("Cell", prefabs.transform).AddComponent<MatchThree.Builder.LevelBuilderCell>();
        cell.main = cell.gameObject.AddComponent<Image>();
        cell.front = Ui("Front", cell.transform).AddComponent<Image>();
        cell.SelectedIndicator = Label("Selected", cell.transform, "x").gameObject;
        cell.SelectedIndicator.SetActive(false);
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.OnClick);

        var input = Add<MatchThree.Builder.LevelBuilderInput>("LevelBuilderInput");
        input.canvas = (RectTransform)canvas;
        // Four selection lines are made and hidden until they are needed.
        input.lines = Enumerable.Range(0, 4).Select(i => Ui("Line" + i, canvas).AddComponent<Image>()).ToArray();
        foreach (var line in input.lines)
            line.gameObject.SetActive(false);

        // Unlike the bubble builder's field, this one has no label: it is a 1.5-by-0.8 box with
        // starting text.
        InputField Field(string name, float x, float y, string text)
        {
            var f = Ui(name, canvas, x, y, 1.5f, 0.8f).AddComponent<InputField>();
            f.text = text;
            return f;
        }
        var objectives = Add<MatchThree.Builder.LevelBuilderObjectives>("LevelBuilderObjectives");
        objectives.BringDownTypesInput = Field("BringDownTypes", -4, 9, "0");
        objectives.BringDownTypesCount = Field("BringDownCount", -2, 9, "0");
        objectives.CollectColorTypesInput = Field("ColorTypes", 0, 9, "0");
        objectives.CollectColorTypesCount = Field("ColorCount", 2, 9, "0");
        objectives.DestroyBoxInput = Field("Boxes", 4, 9, "0");
        objectives.DestroyIceToggle = Ui("DestroyIce", canvas, 4, 8).AddComponent<Toggle>();

        var builder = Go("LevelBuilder").AddComponent<MatchThree.Builder.LevelBuilderHandler>();
        builder.CellsParent = (RectTransform)Ui("Cells", canvas, 0, 0.5f, 9, 12).transform;
        builder.prefab = cell.gameObject;
        // The defaults are 25 moves, 5 colours and a score of 2000; the level and user fields
        // start empty.
        builder.MovesInputField = Field("Moves", -4, 7.5f, "25");
        builder.ColorsInputField = Field("Colors", -2, 7.5f, "5");
        builder.ScoreInputField = Field("Score", 0, 7.5f, "2000");
        builder.LevelInputField = Field("Level", 2, 7.5f, "");
        builder.UserInputField = Field("User", 4, 7.5f, "");
        builder.WebLevelInputField = Field("WebLevel", 4, 6.7f, "");
        builder.BotLevelStart = 1;
        builder.BotLevelCount = 2;

        // The number is the type handed to SetCellMainTypeOnClick, and 2 to 6 are not offered. The
        // nine buttons step 1 in x from -4, so the last, Money, sits at x 4.
        var types = new[] { (0, "None"), (1, "Static"), (7, "Box"), (8, "IceBlock"), (9, "DoubleLayer"), (10, "FrozenBubble"), (11, "Lock"), (12, "Cloud"), (13, "Money") };
        for (int i = 0; i < types.Length; i++)
        {
            int type = types[i].Item1;
            // The lambda captures the copy type, not the shared i, so each button keeps its own
            // number.
            Btn(types[i].Item2, canvas, () => builder.SetCellMainTypeOnClick(type), -4 + i, -6.5f);
        }
        // The five action buttons step 2 in x along y -8.5.
        Btn("Save", canvas, () => builder.SaveLevel(), -4, -8.5f);
        Btn("Load", canvas, builder.LoadLevel, -2, -8.5f);
        Btn("Play", canvas, builder.PlayLevel, 0, -8.5f);
        Btn("CreateRawLevels", canvas, builder.CreateRawLevels, 2, -8.5f);
        Btn("StartBotPlay", canvas, builder.StartBotPlay, 4, -8.5f);
    }

    /// <summary>MatchThree's pictures (a blank named after each), colours and effect prefabs.</summary>
    static MatchThree.ReferanceHandler MatchThreeReferences(Transform parent)
    {
        var r = Go("MatchThreeReferances", parent).AddComponent<MatchThree.ReferanceHandler>();
        // Every public field whose type is exactly Sprite gets a blank named after the field.
        // Array fields such as Items and MissionKey do not match, so they are set just below.
        foreach (var f in typeof(MatchThree.ReferanceHandler).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            f.SetValue(r, Art.Blank(f.Name));
        r.ColorReferance = null; // no picture to take the path colour from: the map's stays
        r.Items = MatchThreeColors.Select(c => Art.Blank(c)).ToArray();
        r.MissionKey = Sprites("Key", 3);
        r.TileColors = new Color[2];
        // The text colours follow MatchThreeColors index by index: red, yellow, green, blue,
        // purple and orange.
        r.TextColor = new[] { Color.red, Color.yellow, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1, 0.5f, 0) };
        r.HorizontalRocketEffect = RocketEffectPrefab("HorizontalRocket", false);
        r.VerticalRocketEffect = RocketEffectPrefab("VerticalRocket", true);
        return r;
    }

    static GameObject RocketEffectPrefab(string name, bool vertical)
    {
        var g = Go(name);
        // The effect template is inactive, with speed 0.3, and carries two missile sprites as its
        // children.
        g.SetActive(false);
        var effect = g.AddComponent<RocketEffect>();
        effect.Vertical = vertical;
        effect.Speed = 0.3f;
        effect.Missles = new[] { SpriteObject("Missile1", g.transform).transform, SpriteObject("Missile2", g.transform).transform };
        return g;
    }
}
