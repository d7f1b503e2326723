// BlockBlast's scenes: the game on a 9 by 9 board of one-unit tiles centred at (0, -1), so the
// tile (x, y) is at world (x - 4, y - 5).
using System.Linq;
using BlockBlast;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using BBReferanceHandler = BlockBlast.ReferanceHandler;

public static partial class Scenes
{
    /// <summary>BlockBlast's pictures and effect prefabs; the prefabs wait, inactive, under Prefabs.</summary>
    static BBReferanceHandler BlockBlastReferences(Transform prefabs)
    {
        // Every public field of type Sprite gets a picture named after the field; the array fields
        // (Items, MissionKey) are not of type Sprite, so the loop skips them and they are filled
        // just below.
        var r = Go("BlockBlastReferances").AddComponent<BBReferanceHandler>();
        foreach (var f in typeof(BBReferanceHandler).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            f.SetValue(r, Art.Blank(f.Name));
        // Six item pictures, in this colour order, so an item index picks its picture from this
        // array.
        r.Items = new[] { "Red", "Yellow", "Green", "Blue", "Purple", "Orange" }.Select(n => Art.Blank(n)).ToArray();
        r.MissionKey = new[] { "KeyRed", "KeyYellow", "KeyGreen" }.Select(n => Art.Blank(n)).ToArray();
        r.ColorReferance = null; // the tiles take the map's path colour
        // Two default colours, each with all four channels at zero.
        r.TileColors = new Color[2];
        r.TextColor = new[] { Color.white };

        // A 0.3 by 0.3 unit picture at the origin, used as the piece a Lightning is made of.
        var part = SpriteObject("LightningPart", prefabs, 0, 0, 0.3f, 0.3f).gameObject;
        var lightning = Add<Lightning>("Lightning", prefabs);
        lightning.lightningPartPrefab = part;
        // The prefab itself and its Prefabs parent are both inactive, so nothing on it wakes while
        // it waits.
        lightning.gameObject.SetActive(false);
        r.Lightning = lightning.gameObject;
        // The starter effect carries a Spark picture as its child and, like the lightning, waits
        // inactive.
        var starter = Add<LightningEffect>("LightningEffect", prefabs);
        SpriteObject("Spark", starter.transform);
        starter.gameObject.SetActive(false);
        r.LightningStarter = starter.gameObject;
        // The two rocket prefabs differ only in the Vertical flag passed to Rocket.
        r.HorizontalRocketEffect = Rocket("HorizontalRocket", prefabs, false);
        r.VerticalRocketEffect = Rocket("VerticalRocket", prefabs, true);
        return r;
    }

    /// <summary>
    /// Builds an inactive RocketEffect prefab under prefabs, with speed 0.4 and two missiles, each
    /// drawn by a child picture.
    /// </summary>
    static GameObject Rocket(string name, Transform prefabs, bool vertical)
    {
        var rocket = Add<RocketEffect>(name, prefabs);
        rocket.Vertical = vertical;
        rocket.Speed = 0.4f;
        // Missle0 and Missle1 become the missiles in that order.
        rocket.Missles = new[] { Go("Missle0", rocket.transform), Go("Missle1", rocket.transform) }.Select(m => m.transform).ToArray();
        // The picture goes under each missile's transform, so it moves with that missile.
        foreach (var m in rocket.Missles) SpriteObject("Missle", m);
        rocket.gameObject.SetActive(false);
        return rocket.gameObject;
    }

    public static void BlockBlastGame()
    {
        // Started on its own, the scene plays level 1, as the map would.
        if (GameHandler.LevelJson == null)
        {
            // Level 1 is read and parsed into LevelJson, and LevelNumber is set to match, so that
            // both values agree.
            GameHandler.LevelJson = SimpleJSON.JSON.Parse(SaveAndReadFromFile.ReadFile(1, "")).AsObject;
            GameHandler.LevelNumber = 1;
        }
        MainCamera(10);
        // Adds the shared services only when Audio.instance is null, as it is when Boot has not
        // run.
        ServicesIfMissing();
        var prefabs = Go("Prefabs");
        // Deactivated before anything is put under it, so the prefab components added below do not
        // wake here.
        prefabs.SetActive(false);
        var canvas = Ui("Canvas", null, 0, 0, 11, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        // Fills the BlockBlast reference handler and parks its effect prefabs under the inactive
        // Prefabs object.
        BlockBlastReferences(prefabs.transform);
        // Adds the shared panels and the coin display to the canvas.
        var pc = Panels(canvas);
        ((GameOverPanel)pc.GameOver).RetryScene = "BlockBlastGame";

        var board = Add<Board>("Board");
        board.BoardParent = (RectTransform)Ui("BoardParent", canvas, 0, -1, 9, 9).transform;
        var tile = SpriteObject("Tile", prefabs.transform);
        // The Tile component draws through the tile's own sprite renderer.
        tile.gameObject.AddComponent<Tile>().TileImage = tile;
        board.TilePrefab = tile.gameObject;
        // The board's empty-cell picture is the Border sprite object, also kept under Prefabs.
        board.EmptyImage = SpriteObject("Border", prefabs.transform).gameObject;

        var top = Ui("TopPanel", canvas, 0, 7.5f, 11, 4);
        Label("Text - Moves", top.transform, "", -4, 0.5f);
        var bar = Ui("BarFront", top.transform, 0, -1, 6, 0.4f).AddComponent<Image>();
        bar.sprite = Art.Blank("Bar");
        // Three stars along the bar: i = 0, 1, 2 gives x -1, 1, 3 in the top panel.
        for (int i = 0; i < 3; i++)
            Ui("Star" + (i + 1), top.transform, -1 + 2 * i, -1).AddComponent<Image>().sprite = Art.Blank("Star");
        Ui("C", top.transform, -4, -1).AddComponent<Image>().sprite = Art.Blank("C");
        for (int i = 0; i < 4; i++)
        {
            // Four objective slots at x -1.5, 0, 1.5 and 3, each with a count 0.6 below and a
            // hidden done mark.
            var objective = Ui("Objective" + (i + 1), top.transform, -1.5f + 1.5f * i, 0.5f);
            objective.AddComponent<Image>();
            Label("Count", objective.transform, "", 0, -0.6f);
            var done = Ui("Image - V", objective.transform);
            done.AddComponent<Image>().sprite = Art.Blank("Done");
            done.SetActive(false);
        }
        // TopPanel is added only after its children exist, then the panel is hidden until the game
        // shows it.
        var topPanel = top.AddComponent<TopPanel>();
        top.SetActive(false);

        var objectives = Add<LevelObjectives>("LevelObjectives");
        objectives.Finger = Ui("Finger", canvas, 0, -3).AddComponent<Image>().gameObject;
        objectives.Finger.GetComponent<Image>().sprite = Art.Blank("Finger");
        // The finger waits hidden, with its FingerScript range set to 0.3.
        objectives.Finger.AddComponent<FingerScript>().Range = 0.3f;
        objectives.Finger.SetActive(false);
        // Laid out in pixels, 35 to a unit: SetObjectiveCount shifts one or three goals 35 pixels to centre them.
        var start = Ui("StartObjectivesPanel", canvas, -15, 0, 280, 105).AddComponent<UIStartObjectivesPanel>();
        // The 1/35 scale turns the pixel layout into units: 280 by 105 pixels gives 8 by 3 units.
        start.transform.localScale = Vector3.one / 35;
        start.objectiveParent = (RectTransform)Ui("Objectives", start.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            // Goals 70 pixels apart, at x -105, -35, 35 and 105 (-3, -1, 1 and 3 units), each 35
            // pixels square, with its count 35 pixels below it.
            objectives.StartObjectivesImagesUI.Add(Ui("Objective" + (i + 1), start.objectiveParent, -105 + 70 * i, 0, 35, 35).AddComponent<Image>());
            objectives.StartObjectivesTextsUI.Add(Label("Count", start.objectiveParent, "", -105 + 70 * i, -35));
        }
        var boosts = Ui("BeforeBoostsMessage", canvas, -15, 0, 8, 3).AddComponent<BeforeBoostsMessage>();
        Label("Text", boosts.transform, "Tap groups of one colour; five or more make a rocket");
        // The boosts message is built with its text, then hidden.
        boosts.gameObject.SetActive(false);

        Add<TouchListener>("TouchListener");
        var piece = Go("PlayObject", prefabs.transform);
        var po = piece.AddComponent<PlayObject>();
        po.Renderer = piece.AddComponent<SpriteRenderer>();
        piece.SetActive(false);
        // GameHandler is added last, after every object it is given below already exists.
        var handler = Add<GameHandler>("GameHandler");
        handler.PlayObjectPrefab = po;
        handler.BeforeBoosts = boosts;
        handler.TopBar = topPanel;
    }

    /// <summary>
    /// The level builder: the 9 by 9 grid of cells at the board's place (the cell (x, y) at world
    /// (x - 4, y - 5)), the type buttons, the rules and objective fields, and the bot tester.
    /// </summary>
    public static void BlockBlastBuilder()
    {
        // The builder builds the same camera, inactive Prefabs object, canvas and references as
        // the game, but not the services.
        MainCamera(10);
        var prefabs = Go("Prefabs");
        prefabs.SetActive(false);
        var canvas = Ui("Canvas", null, 0, 0, 11, 20).transform;
        canvas.gameObject.AddComponent<Canvas>();
        BlockBlastReferences(prefabs.transform);

        var bot = Go("BotTester");
        bot.AddComponent<SaveAndReadFromFile>();
        // The bot tester shares its object with a SaveAndReadFromFile component.
        bot.AddComponent<BotTester>();

        var cell = Ui("Cell", prefabs.transform).AddComponent<BlockBlast.Builder.LevelBuilderCell>();
        // The cell prefab's main picture is on the cell itself; the front picture and the hidden
        // selection mark are children.
        cell.main = cell.gameObject.AddComponent<Image>();
        cell.front = Ui("Front", cell.transform).AddComponent<Image>();
        cell.SelectedIndicator = Ui("Selected", cell.transform).AddComponent<Image>().gameObject;
        cell.SelectedIndicator.GetComponent<Image>().sprite = Art.Blank("Selected");
        cell.SelectedIndicator.SetActive(false);
        // A click on the cell calls its own OnClick.
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.OnClick);

        var input = Add<BlockBlast.Builder.LevelBuilderInput>("LevelBuilderInput");
        input.canvas = (RectTransform)canvas;
        // Four line images, all hidden at the start.
        input.lines = Enumerable.Range(0, 4).Select(i => Ui("Line" + i, canvas).AddComponent<Image>()).ToArray();
        foreach (var line in input.lines) line.gameObject.SetActive(false);

        var objectives = Add<BlockBlast.Builder.LevelBuilderObjectives>("LevelBuilderObjectives");
        // Builds a 1.5 by 0.8 input field on the canvas, with "0" as its text unless another text
        // is given.
        InputField Field(string name, float x, float y, string text = "0")
        {
            var f = Ui(name, canvas, x, y, 1.5f, 0.8f).AddComponent<InputField>();
            f.text = text;
            return f;
        }
        // The objective fields stand in one row at y 8, two units apart from x -4 to 4, with the
        // ice toggle under the last one.
        objectives.BringDownTypesInput = Field("BringDownTypes", -4, 8);
        objectives.BringDownTypesCount = Field("BringDownCount", -2, 8);
        objectives.CollectColorTypesInput = Field("ColorTypes", 0, 8);
        objectives.CollectColorTypesCount = Field("ColorCount", 2, 8);
        objectives.DestroyBoxInput = Field("Boxes", 4, 8);
        objectives.DestroyIceToggle = Ui("DestroyIce", canvas, 4, 7).AddComponent<Toggle>();
        Add<BlockBlast.Builder.RandomLevelGenerater>("RandomLevelGenerater");

        var builder = Go("LevelBuilder").AddComponent<BlockBlast.Builder.LevelBuilderHandler>();
        // The cells take the board's place: 9 by 9 units at (0, -1).
        builder.CellsParent = (RectTransform)Ui("Cells", canvas, 0, -1, 9, 9).transform;
        builder.prefab = cell.gameObject;
        // Default rules: 25 moves, 4 colours and a score of 2000; the level, user and web-level
        // fields start empty.
        builder.MovesInputField = Field("Moves", -4, 6, "25");
        builder.ColorsInputField = Field("Colors", -2, 6, "4");
        builder.ScoreInputField = Field("Score", 0, 6, "2000");
        builder.LevelInputField = Field("Level", 2, 6, "");
        builder.UserInputField = Field("User", 4, 6, "");
        builder.WebLevelInputField = Field("WebLevel", 4, 5, "");
        // The bot runs two levels, starting with level 1.
        builder.BotLevelStart = 1;
        builder.BotLevelCount = 2;

        var types = Ui("Types", canvas, 0, -7).transform;
        // Type ids with gaps: 0 and 1, then 7 to 13. Buttons are placed by their index, not their
        // id, so Box (id 7, index 2) sits at x -2.
        var names = new[] { (0, "Empty"), (1, "Plain"), (7, "Box"), (8, "IceBlock"), (9, "Jelly"), (10, "Ice"), (11, "Lock"), (12, "Cloud"), (13, "Key") };
        for (int i = 0; i < names.Length; i++)
        {
            // A for loop's i is one variable shared by every lambda, so each button's id is copied
            // into its own local before the lambda captures it.
            int type = names[i].Item1;
            Btn(names[i].Item2, types, () => builder.SetCellMainTypeOnClick(type), -4 + i, 0);
        }
        Btn("Save", canvas, () => builder.SaveLevel(), -3, -9);
        Btn("Load", canvas, builder.LoadLevel, -1, -9);
        Btn("Play", canvas, builder.PlayLevel, 1, -9);
        Btn("Bot", canvas, builder.StartBotPlay, 3, -9);
    }
}
