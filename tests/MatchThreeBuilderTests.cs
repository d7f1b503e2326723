/*
 * Drives the match-three level builder with pointer commands. Box drags select cells, buttons set
 * the selected cells' type, and levels are saved to and loaded from files under JsonMatchThreeA
 * and then played. A bot plays a level and writes its move counts. Cells sit at whole-number
 * positions from -4 to 4 across and -5 to 6 up, so a drag from (-4.6, -5.6) to (4.6, 6.6) takes
 * every cell; the play test shows board tile (x, y) at position (x - 4, y - 5). Files the tests
 * make are deleted in finally blocks, and a folder only when the test created it.
 */
using System.IO;
using System.Linq;
using MatchThree;
using MatchThree.Builder;
using SimpleJSON;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MatchThreeBuilderTests
{
    /// <summary>
    /// Cell types in AllCells order, compared whole to check that a load puts each type back on its
    /// own cell.
    /// </summary>
    static int[] Types() => LevelBuilderHandler.instance.AllCells.Select(c => c.MainType).ToArray();

    [Fact]
    public void LevelBuiltAndSavedLoadsBackOntoTheSameCells()
    {
        Harness.Start("MatchThree", "MatchThreeBuilder");
        var folder = Path.Combine(Application.dataPath, "JsonMatchThreeA");
        // Remembered so that cleanup deletes the folder only when this test created it.
        bool made = !Directory.Exists(folder);
        try
        {
            // Every cell plain, then a row of boxes, a hole at the top left, jelly at the bottom right.
            Harness.Run("down -4.6 -5.6", "move 4.6 6.6", "up 4.6 6.6", "frames 3", "click Static",
                        "down -3.6 -0.4", "move 3.6 0.4", "up 3.6 0.4", "frames 3", "click Box",
                        "down -4.6 5.4", "move -3.4 6.6", "up -3.4 6.6", "frames 3", "click None",
                        "down 2.4 -5.6", "move 4.6 -3.4", "up 4.6 -3.4", "frames 3", "click DoubleLayer",
                        "type Level 10001", "click Save");
            // Saving under 10001 writes no file.
            Assert.False(File.Exists(Path.Combine(folder, "level10001.txt")));
            Harness.Run("type Level 9001", "click Save");
            var built = Types();
            // The drag from (-3.6, -0.4) to (3.6, 0.4) spans seven cells, x from -3 to 3 on row 0,
            // and exactly seven cells carry type 7.
            Assert.Equal(7, built.Count(t => t == 7));
            // No objective was on: the save switched one on.
            var saved = JSON.Parse(File.ReadAllText(Path.Combine(folder, "level9001.txt"))).AsObject;
            // None was switched on in the builder, yet the saved objectives must include one that
            // is on.
            Assert.Contains(GameHandler.GetObjectivesDataFromLevelJson(saved["objs"].AsObject), o => o.IsOn);

            // Everything is reset to Static first, so a matching result can only come from the
            // load.
            Harness.Run("down -4.6 -5.6", "move 4.6 6.6", "up 4.6 6.6", "frames 3", "click Static", "click Load");
            Assert.Equal(built, Types());

            // A file that lists its cells in another order loads onto the same cells too.
            var board = saved["board"].AsObject;
            var reversed = new JSONClass();
            for (int i = board.Count - 1; i >= 0; i--)
                reversed.Add(i.ToString(), board[i]);
            saved["board"] = reversed;
            File.WriteAllText(Path.Combine(folder, "level9002.txt"), saved.ToString());
            Harness.Run("down -4.6 -5.6", "move 4.6 6.6", "up 4.6 6.6", "frames 3", "click Static", "type Level 9002", "click Load");
            Assert.Equal(built, Types());

            Harness.Run("click Play", "wait 1");
            Assert.Equal("MatchThreeGame", Engine.ActiveScene);
            Assert.Equal(9002, GameHandler.LevelNumber);
            // Board (0, 11) is position (-4, 6), the cell set to None, so no tile stands there.
            Assert.Null(Board.GetTile(0, 11, true));
            // Board (1, 5) is position (-3, 0), inside the row of boxes.
            Assert.Equal(PlayObject.PlayObjectType.UnmatchableDestroyFall, Board.GetTile(1, 5).GetMainObject().MainType);
        }
        finally
        {
            foreach (var n in new[] { 9001, 9002 })
                File.Delete(Path.Combine(folder, "level" + n + ".txt"));
            if (made)
                Directory.Delete(folder);
        }
    }

    [Fact]
    public void CellSelectedOnPressAndHeldStaysTheSelectionAndDrawsNoBox()
    {
        Harness.Start("MatchThree", "MatchThreeBuilder");
        Harness.Run("down -4.6 -5.6", "move -2.4 -3.4", "up -2.4 -3.4", "frames 3");
        // The drag just before selected cells from x -4 to -3 and y -5 to -4; this cell at (1, 1)
        // lies outside that selection.
        var cell = LevelBuilderHandler.instance.AllCells.First(c => c.transform.position == new Vector3(1, 1, 0));

        // The press on the cell selects it before the frame runs; the button is held a few frames.
        LevelBuilderInput.instance.SelectCell(cell);
        Harness.Run("down 1 1", "frames 3");
        // While the button is held on a selected cell, no selection box line is drawn.
        Assert.DoesNotContain(LevelBuilderInput.instance.lines, l => l.gameObject.activeSelf);
        Harness.Run("up 1 1", "frames 3");

        // After release the selection is that one cell only.
        Assert.Equal(new[] { cell }, LevelBuilderInput.instance.SelectedCells);

        // A cell's button click comes after the release: the press's empty box does not undo it.
        Harness.Run("down -4 -5", "up -4 -5", "click Cell(Clone)", "frames 3");
        // A press and release at (-4, -5) followed by a cell's button click leaves that cell as
        // the only selection.
        Assert.Equal(new Vector3(-4, -5, 0), LevelBuilderInput.instance.SelectedCells.Single().transform.position);
    }

    [Fact]
    public void BotPlaysALevelToItsEndTenTimesAndWritesItsMoves()
    {
        Harness.Start("MatchThree", "MatchThreeBuilder");
        var folder = Path.Combine(Application.dataPath, "MatchThree");
        var file = Path.Combine(folder, "Resources", "prosseced", "level1.txt");
        bool made = !Directory.Exists(folder);
        try
        {
            Harness.Run("set LevelBuilder LevelBuilderHandler BotLevelCount 1", "click StartBotPlay");
            // Runs up to 20000 frames, stopping once the bot logs bot finish.
            for (int i = 0; i < 20000 && !Debug.Lines.Contains("bot finish"); i++)
                Engine.Frame();

            // One level played ten times: each round logs one won or lost line.
            Assert.Equal(10, Debug.Lines.Count(l => l.StartsWith("level 1 won") || l.StartsWith("level 1 lost")));
            var bd = JSON.Parse(File.ReadAllText(file))["bd"];
            // The bot writes the fewest and most moves into the bd object of the processed file;
            // the test expects 1 <= min <= max <= 20 and the same pair in a log line.
            int min = int.Parse(bd["minm"]), max = int.Parse(bd["maxm"]);
            Assert.InRange(min, 1, max);
            Assert.InRange(max, min, 20);
            Assert.Contains(Debug.Lines, l => l.StartsWith("level 1 min " + min + " max " + max + " "));
        }
        finally
        {
            File.Delete(file);
            if (made)
                Directory.Delete(folder, true);
        }
    }
}
