/*
 * Exercises the BubbleShooter level builder: building a grid by drag and click, saving and loading
 * it locally or through a level-server folder, playing the saved level, returning to the editor
 * with a bot run, and cell selection in both builders. Builder resets the static GameHandler flags
 * and points Application.dataPath under the prefs folder that Harness.Start returns. BuildAndSave
 * and AssertBuilt form a pair: the second checks the exact cells and fields the first sets.
 * ClearGrid undoes them between a save and a load, so only a real load can bring them back.
 */
using System.IO;
using System.Linq;
using LevelBuilderBrickCell = BrickBreaker.LevelBuilderBrickCell;
using LevelBuilderMouseInputBrick = BrickBreaker.LevelBuilderMouseInputBrick;
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class BubbleShooterBuilderTests
{
    /// <summary>The builder, saving its levels under a data folder of its own so the shipped ones stay.</summary>
    static string Builder()
    {
        // Static fields keep their values from one test to the next, so a bot or editor mode left
        // on by an earlier test is switched off here.
        GameHandler.BotTest = GameHandler.Editor = false;
        var prefs = Harness.Start("BubbleShooter", "BubbleShooterBuilder");
        Application.dataPath = Path.Combine(prefs, "data");
        return prefs;
    }

    /// <summary>
    /// Cells are looked up by name, so Cell(3, 3) finds Cells/Cell3_3.
    /// </summary>
    static LevelBuilderBrickCell Cell(int x, int row) => Harness.Find<LevelBuilderBrickCell>("Cells/Cell" + x + "_" + row);

    /// <summary>Rows 1 and 2, x up to 2, in green; (3, 3) and (4, 3) Blocks with Cream; level 5 with 300 points and 6 moves.</summary>
    static void BuildAndSave() => Harness.Run("down -12.5 21.6", "move -9.3 19.6", "up -9.3 19.6", "frames 3", "click Main2",
        "click Cell3_3", "key LeftShift down", "click Cell4_3", "key LeftShift up", "click Main7", "click Sub2",
        "type Level 5", "type Score3 300", "type MovesMax 6", "click Save");

    static void AssertBuilt()
    {
        // Cell (3, 1) lies past the drag's x range and must stay empty (0) while the dragged cells
        // read green (2).
        Assert.Equal(new[] { 2, 2, 0 }, new[] { Cell(1, 1).MainType, Cell(0, 2).MainType, Cell(3, 1).MainType });
        Assert.Equal((7, 2, 7, 2), (Cell(3, 3).MainType, Cell(3, 3).SubType, Cell(4, 3).MainType, Cell(4, 3).SubType));
        Assert.Equal("300", Harness.Find<InputField>("Score3").text);
        Assert.Equal("6", Harness.Find<InputField>("MovesMax").text);
    }

    /// <summary>
    /// The drag covers the whole grid and Main0 empties it. Setting both fields to 1 means a later
    /// load must restore 300 and 6 itself.
    /// </summary>
    static void ClearGrid() => Harness.Run("down -12.5 22", "move -2 -22", "up -2 -22", "frames 3", "click Main0", "type Score3 1", "type MovesMax 1");

    [Fact]
    public void ALevelBuiltAndSavedLoadsBackWithItsCellsScoresAndMoves()
    {
        Builder();
        BuildAndSave();
        Assert.Same(ReferanceHandler.instance.Balls[2], Cell(1, 1).main.sprite); // the game's picture for green
        ClearGrid();
        Assert.Equal((0, false), (Cell(3, 3).SubType, Cell(3, 3).front.gameObject.activeSelf)); // an emptied cell drops its Cream

        // Level 6 was never saved, so none of these loads may fill the grid.
        Harness.Run("type Level 6", "click Load");
        Assert.Equal(0, Cell(1, 1).MainType);
        new LevelData { Level = 5 }.Load(6, true);
        Assert.False(new LevelData { Level = 5 }.LoadFromPath(6, true, "/Resources/Json/"));
        Assert.Equal(0, Cell(1, 1).MainType);

        Harness.Run("type Level 5", "click Load");
        AssertBuilt();
    }

    [Fact]
    public void FromWebTheLevelGoesToTheLevelServiceAndComesBackFromIt()
    {
        var prefs = Builder();
        // With FromWeb on, the save must land in the prefs folder's LevelServer and create no
        // Resources folder under dataPath.
        Harness.Run("toggle FromWeb on");
        BuildAndSave();
        Assert.True(File.Exists(Path.Combine(prefs, "LevelServer", "level5.txt")));
        Assert.False(Directory.Exists(Path.Combine(Application.dataPath, "Resources")));
        ClearGrid();

        Harness.Run("click Load");
        AssertBuilt();
    }

    [Fact]
    public void TheLevelPlaysWithItsCellsComesBackAndTheBotPlaysItToTheEnd()
    {
        Builder();
        BuildAndSave();
        Harness.Run("click Play", "wait 4");

        Assert.Equal("BubbleShooterGame", Engine.ActiveScene);
        // Builder row r lands at grid index 150 − r: row 1 is index 149 and row 3 is index 147.
        Assert.Equal(Ball.BallType.Green, GameGrid.instance.BallCellsGrid[1][149].ContainedBall.type);
        Assert.Equal(Ball.BallType.Block, GameGrid.instance.BallCellsGrid[3][147].ContainedBall.type);
        Assert.Equal(Ball.BallSubType.Cream, GameGrid.instance.BallCellsGrid[3][147].ContainedBall.subType);
        Assert.Equal("6", Harness.Find<TextMesh>("Moves").text);
        Harness.Run("click BackToEditor", "frames 2");
        Assert.Equal("BubbleShooterBuilder", Engine.ActiveScene);

        // The finally clears BotTest even when the bot run throws, so later tests do not start in
        // bot mode.
        try
        {
            Harness.Run("type Level 5", "click Load", "click BotTest");
            // The bot gets up to 3000 frames to reach game over.
            for (int i = 0; i < 3000 && !GameEvents.instance.IsGameOver; i++) Engine.Frame();
            Harness.Run("frames 2");
        }
        finally { GameHandler.BotTest = false; }
        Assert.Contains(Debug.Lines, l => l.StartsWith("BOT level 5"));
        // The level came from the builder, so the way back is shown; compare the hidden button
        // after a plain bot run in the game tests.
        Assert.True(Host.Find("BackToEditor").activeInHierarchy);
    }

    [Fact]
    public void AClickOnACellSelectsItAndHidesTheOutlineInBothBuilders()
    {
        // The same steps must select cells in both games' builders.
        foreach (var game in new[] { "BubbleShooter", "BrickBreaker" })
        {
            Harness.Start(game, game + "Builder");
            // the button's click comes in the release frame, before the input's Update...
            Harness.Run("down -9 19.3");
            Input.SetMouseButton(0, false);
            Harness.Run("click Cell3_3", "frames 3");
            Assert.False(Host.Find("Line0").activeSelf);
            // ...or after it
            Harness.Run("down -11 21", "up -11 21", "click Cell1_1", "frames 3");
            // The second click replaces the selection: only Cell1_1 stays selected.
            Assert.Equal((true, false), (Cell(1, 1).SelectedIndicator.activeSelf, Cell(3, 3).SelectedIndicator.activeSelf));
        }
    }

    [Fact]
    public void BrickBreakersBuilderSelectsOnTheSameGrid()
    {
        Harness.Start("BrickBreaker", "BrickBreakerBuilder");
        // With shift held, Cell9_50 is added and the click on Cell1_1 leaves it unselected.
        Harness.Run("down -12 21.5", "move -9.2 19", "up -9.2 19", "frames 3", "key LeftShift down", "click Cell9_50", "click Cell1_1");

        var selected = LevelBuilderMouseInputBrick.instance.SelectedCells.Select(c => c.name).ToList();
        // The check compares lists in order: the dragged cells come first and the shift-added
        // Cell9_50 comes last.
        Assert.Equal(new[] { "Cell2_1", "Cell0_2", "Cell1_2", "Cell2_2", "Cell1_3", "Cell2_3", "Cell9_50" }, selected);
        Assert.True(Cell(9, 50).SelectedIndicator.activeSelf);
        Assert.False(Cell(1, 1).SelectedIndicator.activeSelf);
    }
}
