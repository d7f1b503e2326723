/*
 * Drives the level builder scene through the test harness with text commands (drags, clicks, typed
 * fields, calls and field sets on components) and checks the files it writes and what the game
 * makes of them. Each test first calls Builder, which starts the builder scene and points
 * Application.dataPath at a new temporary folder, so saved and seeded files land there and not in
 * the assets. Cells are named by board coordinates: Select turns them into world points for a
 * drag, and a saved board lists cell (x, y) at index x * 9 + y. Seeded levels come from
 * BlockBlastTests.Level, and its Paint and Green helpers fix the piece colours.
 */
using System;
using System.IO;
using System.Linq;
using BlockBlast;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Color = BlockBlast.PlayObject.PlayObjectColor;
using Type = BlockBlast.PlayObject.PlayObjectType;

public class BlockBlastBuilderTests
{
    /// <summary>The builder in a fresh data folder, so that what it writes stays out of assets/.</summary>
    static string Builder()
    {
        Harness.Start("BlockBlast", "BlockBlastBuilder");
        // A new Guid per call gives each test its own folder, so one test's saved files cannot
        // turn up in another's assertions.
        Application.dataPath = Path.Combine(Path.GetTempPath(), "factory-tests", "bb" + Guid.NewGuid().ToString("N"));
        return Application.dataPath;
    }

    /// <summary>Drags a rectangle over the cells x0..x1, y0..y1.</summary>
    static void Select(int x0, int y0, int x1, int y1) =>
        Harness.Run(FormattableString.Invariant($"down {x0 - 4.4} {y0 - 5.4}"), FormattableString.Invariant($"move {x1 - 3.6} {y1 - 4.6}"), FormattableString.Invariant($"up {x1 - 3.6} {y1 - 4.6}"), "frames 2");

    [Fact]
    public void LevelBuiltAndSavedLoadsBackAsItWasAndPlays()
    {
        var data = Builder();
        // Cell (x, y) sits at world (x - 4, y - 5). The press goes 0.4 below and left of the first
        // cell and the release 0.4 above and right of the last, so Select(0, 0, 8, 8) presses at
        // (-4.4, -5.4) and releases at (4.4, 3.4). The invariant formatting keeps a dot as the
        // decimal mark in any culture.
        Select(0, 0, 8, 8);
        Harness.Run("click Types/Plain");
        // Boxes go on (0, 0) and (1, 0), then a key with sub-type 3 on the single cell (4, 8); in
        // the game these become the two UnmatchableDestroyFall pieces and the one MissionKey
        // counted below.
        Select(0, 0, 1, 0);
        Harness.Run("click Types/Box");
        Select(4, 8, 4, 8);
        Harness.Run("click Types/Key", "call LevelBuilder LevelBuilderHandler SetCellSubTypeOnClick 3", "type BringDownTypes 1", "type BringDownCount 1", "type Boxes 2", "type Moves 12", "type Level 9", "click Save");

        // Board, sub-type, moves and boxes are all changed after the save, so level 10 can only
        // match level 9's file if Load restores every one of them. The two files are equal though
        // their level numbers differ, so the number is not part of the file's text.
        Select(0, 0, 8, 8);
        Harness.Run("click Types/Empty", "call LevelBuilder LevelBuilderHandler SetCellSubTypeOnClick 0", "type Moves 3", "type Boxes 0", "click Load", "type Level 10", "click Save");
        Assert.Equal(File.ReadAllText(data + "/JsonBlockBlast/level9.txt"), File.ReadAllText(data + "/JsonBlockBlast/level10.txt"));
        // Index 4 * 9 + 8 = 44 is cell (4, 8), the key cell, whose sub-type 3 came back with Load.
        Assert.Equal(3, BlockBlast.Builder.LevelBuilderHandler.instance.AllCells[4 * 9 + 8].SubType);

        // Play takes the last saved level, 10, into the game with the 12 moves that Load restored,
        // not the 3 typed before it.
        Harness.Run("click Play", "frames 2");
        Assert.Equal("BlockBlastGame", Engine.ActiveScene);
        Assert.Equal(10, GameHandler.LevelNumber);
        Assert.Equal(12, GameHandler.instance.MaxMoves);
        var types = Board.instance.BoardTiles.SelectMany(c => c).Select(t => t.GetMainObject().MainType).ToList();
        Assert.Equal(2, types.Count(t => t == Type.UnmatchableDestroyFall));
        Assert.Equal(1, types.Count(t => t == Type.MissionKey));

        // Setting randomMissles makes the bot tester put at least one boost on the board within a
        // single frame.
        Harness.Run("set BotTester BotTester randomMissles true", "frames 1");
        Assert.Contains(Board.instance.BoardTiles.SelectMany(c => c), t => t.GetMainObject().IsBoost());
    }

    [Fact]
    public void AClickOnACellSelectsItAndHidesTheOutline()
    {
        Builder();
        var cell = BlockBlast.Builder.LevelBuilderHandler.instance.AllCells[0];
        var input = BlockBlast.Builder.LevelBuilderInput.instance;

        // the button's click comes in the release frame, before the input's Update...
        Harness.Run("down -4 -5");
        Input.SetMouseButton(0, false);
        Harness.Run("click Cell(Clone)", "frames 3");
        Assert.Equal(new[] { cell }, input.SelectedCells);
        Assert.DoesNotContain(input.lines, l => l.gameObject.activeSelf);

        // ...or after it
        Select(1, 0, 2, 0);
        Harness.Run("down -4 -5", "up -4 -5", "click Cell(Clone)", "frames 3");
        Assert.Equal(new[] { cell }, input.SelectedCells);
        Assert.True(cell.SelectedIndicator.activeSelf);
    }

    [Fact]
    public void SaveWithNoObjectiveOnSwitchesOneOnAndNeedsALevelNumber()
    {
        var data = Builder();
        // With no level number typed, this save writes no file, but it already turns an objective
        // on by giving the colour-types field a value from 1 to 4.
        Harness.Run("click Save");
        Assert.False(Directory.Exists(data + "/JsonBlockBlast"));
        Assert.InRange(int.Parse(Harness.Find<InputField>("ColorTypes").text), 1, 4);

        // ColorTypes is set back to 0 before the real save, and the saved objectives must still
        // include one that is on.
        Harness.Run("type ColorTypes 0", "type Level 3", "click Save");

        var saved = JSON.Parse(File.ReadAllText(data + "/JsonBlockBlast/level3.txt")).AsObject;
        Assert.Contains(GameHandler.GetObjectivesDataFromLevelJson(saved["objs"].AsObject), o => o.IsOn);
    }

    [Fact]
    public void BotBringsTheKeyDownFirstThenPlaysItsRunsAndWritesTheResults()
    {
        var data = Builder();
        // Rows run top first, so the eighth row is y = 1 and the key starts at (0, 1); the level
        // has one BringDown objective and 5 moves.
        var key = BlockBlastTests.Level(BlockBlastTests.Objs((GameHandler.LevelObjective.BringDown, 1, 1)), 5, Enumerable.Repeat("ooooooooo", 7).Concat(new[] { "Koooooooo", "ooooooooo" }).ToArray());
        // The level goes into the raw folder under the test's data folder, and the bot's run for
        // level 6 reads it from there.
        Harness.Find<SaveAndReadFromFile>("BotTester").WritingToFile("6", key, data + "/BlockBlast/Resources/raw/");
        Harness.Run("set LevelBuilder LevelBuilderHandler BotLevelStart 6", "set LevelBuilder LevelBuilderHandler BotLevelCount 1", "click Bot", "frames 1");
        // Once the bot has loaded the level, the board is fixed: a red and yellow checker where no
        // two pieces match, a green pair at (0, 0) and (1, 0) with the key right above (0, 0), and
        // a blue three at (5, 5), (5, 6) and (6, 5) as the other move.
        BlockBlastTests.Paint((x, y) => (x + y) % 2 == 0 ? Color.Red : Color.Yellow);
        BlockBlastTests.Green((0, 0), (1, 0));
        Board.GetTile(5, 5).GetMainObject().SubType = Board.GetTile(5, 6).GetMainObject().SubType = Board.GetTile(6, 5).GetMainObject().SubType = Color.Blue;
        int movesLeft = 0;
        // MaxMoves counts down with each move, so on a win it holds the moves left; a loss records
        // -1.
        GameHandler.instance.OnGameOver += win => movesLeft = win ? GameHandler.instance.MaxMoves : -1;

        Harness.Run("wait 3000");

        // 4 of the 5 moves are left, so the win took a single move: the green pair that drops the
        // key to the bottom.
        Assert.Equal(4, movesLeft);
        Assert.Contains("bot finish", Debug.Lines);
        Assert.Contains(Debug.Lines, l => l.StartsWith("level 6 min 1 max "));
        // bd.minm must equal the 1 logged after "min", and avm must lie between 1 and the level's
        // 5 moves.
        var bd = JSON.Parse(File.ReadAllText(data + "/BlockBlast/Resources/prosseced/level6.txt"))["bd"];
        Assert.Equal("1", bd["minm"].Value);
        Assert.InRange(int.Parse(bd["avm"]), 1, 5);
    }

    [Fact]
    public void LevelToolsCopyWonLevelsNumberThemAndShuffleTheReviewedOnes()
    {
        var data = Builder();
        var files = Harness.Find<SaveAndReadFromFile>("BotTester");
        // Processed levels 3 and 4 differ only in minm, 20 against 50; level 7 sits in a
        // readyforreview subfolder.
        files.WritingToFile("3", "{\"bd\":{\"minm\":\"20\"}}", data + "/BlockBlast/Resources/prosseced/");
        files.WritingToFile("4", "{\"bd\":{\"minm\":\"50\"}}", data + "/BlockBlast/Resources/prosseced/");
        files.WritingToFile("7", "{\"r\":\"7\"}", data + "/BlockBlast/Resources/readyforreview/aaa2/");
        files.WritingToFile("5", "{}", data + "/Resources/Json/"); // a shipped level: the tools leave it out

        Harness.Run("set BotTester BotTester moveLevels true", "set BotTester BotTester sortLevels true", "set BotTester BotTester sortSavedLevels true");

        // Level 3 is copied to botcompleted and level 4, with minm 50, is not; in sorted/ the copy
        // is numbered from 1 and keeps level 3's content.
        Assert.Equal(new[] { "level3.txt" }, Directory.GetFiles(data + "/BlockBlast/Resources/botcompleted/").Select(Path.GetFileName));
        Assert.Equal(new[] { "level1.txt" }, Directory.GetFiles(data + "/BlockBlast/Resources/botcompleted/sorted/").Select(Path.GetFileName));
        Assert.Equal("{\"bd\":{\"minm\":\"20\"}}", File.ReadAllText(data + "/BlockBlast/Resources/botcompleted/sorted/level1.txt"));
        // The reviewed level 7 from the aaa2 subfolder comes out in sort/ as level31.txt with its
        // content unchanged; with only one file, the shuffle order cannot be seen.
        Assert.Equal(new[] { "level31.txt" }, Directory.GetFiles(data + "/BlockBlast/Resources/readyforreview/sort/").Select(Path.GetFileName));
        Assert.Equal("{\"r\":\"7\"}", File.ReadAllText(data + "/BlockBlast/Resources/readyforreview/sort/level31.txt"));
    }
}
