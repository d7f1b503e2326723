// MatchThree's scenes: the game (the top bar, the 9×12 board, the boosts in the bottom panel).
using System.Linq;
using MatchThree;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    static readonly string[] MatchThreeColors = { "Red", "Yellow", "Green", "Blue", "Purple", "Orange" };

    public static void MatchThreeGame()
    {
        MainCamera(10);
        ServicesIfMissing();
        // Started on its own, without the map: level 1.
        if (GameHandler.LevelJson == null)
        {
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
        prefabs.SetActive(false);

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
        piece.gameObject.SetActive(false);
        piece.gameObject.AddComponent<MatchThree.PlayObject>().Renderer = piece;
        handler.PlayObjectPrefab = piece.gameObject;

        var top = Ui("TopBar", canvas, 0, 8.75f, 11, 2.5f);
        handler.TopBar = top;
        handler.MovesText = Label("Moves", top.transform, "", -4, 0);
        handler.ScoreText = Label("Score", top.transform, "", 4, 0.5f);
        handler.StarsUI = Enumerable.Range(0, 3).Select(i => Ui("Star" + (i + 1), top.transform, 3 + i, -0.6f).AddComponent<Image>()).ToArray();
        var objectives = top.AddComponent<LevelObjectives>();
        for (int i = 0; i < 4; i++)
        {
            var slot = Ui("Objective" + (i + 1), top.transform, -1.5f + i * 1.2f, 0);
            objectives.ObjectivesImagesUI.Add(slot.AddComponent<Image>());
            objectives.ObjectivesTextsUI.Add(Label("Count", slot.transform, "", 0, -0.7f));
        }

        var bottom = Ui("BottomPanel", canvas, 0, -8.75f, 11, 2.5f);
        var boosts = bottom.AddComponent<BoostsHandler>();
        var names = new[] { "Wand", "Hammer", "Brush" };
        boosts.BoostsButtons = names.Select((n, i) => Btn(n, bottom.transform, null, -3 + 3 * i, 0)).ToArray();
        boosts.BoostsTexts = boosts.BoostsButtons.Select(b => Label("Count", b.transform, "", 0.6f, -0.6f)).ToArray();
        boosts.BoostsPlus = boosts.BoostsButtons.Select(b => Label("Plus", b.transform, "+", 0.6f, -0.6f).gameObject).ToArray();
        boosts.BoostsV = boosts.BoostsButtons.Select(b => Label("V", b.transform, "selected", 0, -0.6f).gameObject).ToArray();
        boosts.BoostAnimator = Add<Animator>("BoostAnimator", canvas);
        Btn("BoostsInfo", bottom.transform, boosts.ShowBoostsInstructions, 4.5f, 0);
    }

    /// <summary>MatchThree's pictures (a blank named after each), colours and effect prefabs.</summary>
    static MatchThree.ReferanceHandler MatchThreeReferences(Transform parent)
    {
        var r = Go("MatchThreeReferances", parent).AddComponent<MatchThree.ReferanceHandler>();
        foreach (var f in typeof(MatchThree.ReferanceHandler).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            f.SetValue(r, Art.Blank(f.Name));
        r.ColorReferance = null; // no picture to take the path colour from: the map's stays
        r.Items = MatchThreeColors.Select(c => Art.Blank(c)).ToArray();
        r.MissionKey = Sprites("Key", 3);
        r.TileColors = new Color[2];
        r.TextColor = new[] { Color.red, Color.yellow, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1, 0.5f, 0) };
        r.HorizontalRocketEffect = RocketEffectPrefab("HorizontalRocket", false);
        r.VerticalRocketEffect = RocketEffectPrefab("VerticalRocket", true);
        return r;
    }

    static GameObject RocketEffectPrefab(string name, bool vertical)
    {
        var g = Go(name);
        g.SetActive(false);
        var effect = g.AddComponent<RocketEffect>();
        effect.Vertical = vertical;
        effect.Speed = 0.3f;
        effect.Missles = new[] { SpriteObject("Missile1", g.transform).transform, SpriteObject("Missile2", g.transform).transform };
        return g;
    }
}
