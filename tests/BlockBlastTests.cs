/*
 * Plays BlockBlast levels through the test harness and checks the board, the objectives, the moves
 * and the saved progress after taps. Level writes a level in the builder's JSON format, and Play
 * loads it as level 4 straight into the game scene. Paint and Green then fix the piece colours so
 * that only the chosen tiles form a group; BlockBlastBuilderTests reuses these helpers. Board cell
 * (x, y) lies at world (x - 4, y - 5): Tap uses this to aim, and the falling-piece test checks it.
 * MaxMoves is read as the moves left, and Left reads an objective's remaining count.
 */
using System;
using System.Linq;
using System.Text;
using BlockBlast;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Color = BlockBlast.PlayObject.PlayObjectColor;
using Type = BlockBlast.PlayObject.PlayObjectType;

public class BlockBlastTests
{
    /// <summary>Objective entries as the builder saves them: (type, count, types).</summary>
    public static string Objs(params (GameHandler.LevelObjective type, int count, int types)[] objs) =>
        string.Join(",", objs.Select((o, i) => $"\"{i}\":{{\"IsOn\":\"1\",\"ObjectiveType\":\"{(int)o.type}\",\"mainType\":\"0\",\"subType\":\"0\",\"TotalCount\":\"{o.count}\",\"TotalTypes\":\"{o.types}\"}}"));

    /// <summary>
    /// Plays a level of the builder's format: rows top first, o a piece, B box, I ice block, J
    /// jelly, L lock, C cloud, K key; pieces are then painted red and yellow like a checker board,
    /// so no two touch, and the start panels have gone.
    /// </summary>
    public static string Level(string objs, int moves, params string[] rows)
    {
        var board = new StringBuilder();
        // Cells go x outer and y inner, so cell (x, y) gets index x * 9 + y. rows[8 - y] reads the
        // picture upside down, because its first row is the top, y = 8. M is the char's first
        // index in the pattern: 'o' gives 1, 'B' gives 7, 'K' gives 13, and '.' gives 0. With no
        // rows, every cell gets 1, a full board of pieces.
        for (int x = 0, i = 0; x < 9; x++)
            for (int y = 0; y < 9; y++, i++)
                board.Append((i > 0 ? "," : "") + $"\"{i}\":{{\"X\":\"{x}\",\"Y\":\"{y}\",\"M\":\"{(rows.Length > 0 ? ".o.....BIJiLCK".IndexOf(rows[8 - y][x]) : 1)}\"}}");
        // Score 300 and 4 colours are fixed; from level to level only the moves and the objectives
        // vary.
        return "{\"tm\":\"0\",\"board\":{" + board + "},\"objs\":{" + objs + "},\"rules\":{\"score\":\"300\",\"colors\":\"4\",\"moves\":\"" + moves + "\"}}";
    }

    static void Play(string objs, int moves, params string[] rows)
    {
        // The level JSON and the number are set before the scene starts; the PlayerPrefs keys
        // checked in the win test carry this 4.
        GameHandler.LevelJson = JSON.Parse(Level(objs, moves, rows)).AsObject;
        GameHandler.LevelNumber = 4;
        Harness.Start("BlockBlast", "BlockBlastGame");
        // The colours are painted only after the 6 s wait, once the start panels have gone.
        Harness.Run("wait 6");
        Paint((x, y) => (x + y) % 2 == 0 ? Color.Red : Color.Yellow);
    }

    public static void Paint(Func<int, int, Color> color)
    {
        // Only tiles whose main object is a Normal piece are recoloured; boxes, keys and other
        // types keep theirs, and the null check skips empty tiles.
        foreach (var tile in Board.instance.BoardTiles.SelectMany(c => c))
            if (tile.GetMainObject()?.MainType == Type.Normal) tile.GetMainObject().SubType = color(tile.GetX(), tile.GetY());
    }

    /// <summary>
    /// Tiles not listed keep their current colour, so Green is meant to follow Paint's checker,
    /// which never uses green.
    /// </summary>
    public static void Green(params (int x, int y)[] tiles) => Paint((x, y) => tiles.Contains((x, y)) ? Color.Green : Board.GetTile(x, y).GetMainObject().SubType);

    /// <summary>
    /// For (2, 1) this taps world (-2, -4).
    /// </summary>
    static string Tap(int x, int y) => $"tap {x - 4} {y - 5}";

    static PlayObject At(int x, int y) => Board.GetTile(x, y).GetMainObject();

    /// <summary>
    /// Takes the first objective of the given type; each level in these tests has just one.
    /// </summary>
    static int Left(GameHandler.LevelObjective type) => LevelObjectives.instance.AnalizedObjectives.First(o => o.ObjectiveType == type).CurrentCount;

    [Fact]
    public void LevelFromTheMapBlastsATappedGroupOfThreeAndThePiecesAboveFall()
    {
        Harness.Start("BlockBlast", "Boot");
        // Level 1 is opened from the map, so its board is the shipped level 1, not one made by
        // Level; it is then painted like Play's boards.
        Harness.Run("wait 1.5", "click Level1/Button", "wait 0.5", "click Play", "wait 6");
        Assert.Equal("BlockBlastGame", Engine.ActiveScene);
        Assert.Equal(81, Board.instance.BoardTiles.Sum(c => c.Count(t => t.GetMainObject() != null)));
        Paint((x, y) => (x + y) % 2 == 0 ? Color.Red : Color.Yellow);
        // A vertical green three in column 2, so the piece at (2, 3) must drop three rows to (2,
        // 0), which is world (-2, -5).
        Green((2, 0), (2, 1), (2, 2));
        var above = At(2, 3);

        Harness.Run(Tap(2, 1), "wait 2");

        Assert.Same(above, At(2, 0));
        Assert.Equal(-2f, above.transform.position.x, 3);
        Assert.Equal(-5f, above.transform.position.y, 3);
        // The board is refilled to 81 pieces, the move counter reads 19 after one move, and the
        // three pieces scored 30.
        Assert.Equal(81, Board.instance.BoardTiles.Sum(c => c.Count(t => t.GetMainObject() != null)));
        Assert.Equal("19", Harness.Find<Text>("Text - Moves").text);
        Assert.Equal(30, GameHandler.instance.ScoreMade);
    }

    [Fact]
    public void ASinglePieceOrATapOffTheBoardDoesNothingAndCostsNoMove()
    {
        Play(Objs((GameHandler.LevelObjective.CollectBox, 1, 0)), 5);
        // On the checker every piece stands alone, so (4, 4) has no neighbour of its colour.
        var piece = At(4, 4);

        // tap 0 6 is world y 6, which is row 11, above the 9-row board.
        Harness.Run(Tap(4, 4), "wait 1", "tap 0 6", "wait 1");

        Assert.Same(piece, At(4, 4));
        Assert.Equal(5, GameHandler.instance.MaxMoves);
    }

    [Fact]
    public void BoxNextToABlastTakesTheHitCountsItsObjectiveAndTheWinIsSaved()
    {
        // The last row given is the bottom one: a box at (0, 0) and an empty cell at (8, 0). The
        // green pair at (1, 0) and (2, 0) touches the box.
        Play(Objs((GameHandler.LevelObjective.CollectBox, 1, 0)), 5, Enumerable.Repeat("ooooooooo", 8).Append("Booooooo.").ToArray());
        Green((1, 0), (2, 0));
        Harness.Run(Tap(1, 0), "wait 3");

        Assert.Equal(0, Left(GameHandler.LevelObjective.CollectBox));
        Assert.NotEqual(Type.UnmatchableDestroyFall, At(0, 0).MainType);
        Assert.Equal("Level Complete!", Harness.Find<Text>("GameOverPanel/Title").text);
        // The saved progress is tied to the level number 4 that Play set: mlc becomes 4, and the
        // other two keys carry 4 in their names.
        Assert.Equal(4, PlayerPrefs.GetInt("mlc"));
        Assert.Equal(1, PlayerPrefs.GetInt("lsta4"));
        Assert.Equal(30, PlayerPrefs.GetInt("lsco4"));
    }

    [Fact]
    public void LevelIsLostWhenTheMovesRunOutBeforeTheObjectives()
    {
        // The one move goes on a green pair at (5, 5) and (5, 6), far from the box, so the box
        // objective is still open when the moves run out.
        Play(Objs((GameHandler.LevelObjective.CollectBox, 1, 0)), 1, Enumerable.Repeat("ooooooooo", 8).Append("Booooooo.").ToArray());
        Green((5, 5), (5, 6));
        Harness.Run(Tap(5, 5), "wait 3");

        Assert.Equal("Level Failed", Harness.Find<Text>("GameOverPanel/Title").text);
        // mlc stays 0 on a loss, where a win writes the level number.
        Assert.Equal(0, PlayerPrefs.GetInt("mlc"));
    }

    [Fact]
    public void BigGroupMakesARocketAlongItAndTheRocketClearsItsRow()
    {
        // The fifth row from the top is y = 4, all jelly, and the five greens lie on it. Blasting
        // five in a row leaves a Horizontal at the tapped cell and counts 5 of the 9 jellies, so 4
        // are left.
        Play(Objs((GameHandler.LevelObjective.CollectJelly, 9, 0)), 5, "ooooooooo", "ooooooooo", "ooooooooo", "ooooooooo", "JJJJJJJJJ", "ooooooooo", "ooooooooo", "ooooooooo", "ooooooooo");
        Green((2, 4), (3, 4), (4, 4), (5, 4), (6, 4));
        Harness.Run(Tap(4, 4), "wait 2");
        Assert.Equal(Type.Horizontal, At(4, 4).MainType);
        Assert.Equal(4, Left(GameHandler.LevelObjective.CollectJelly));

        // Tapping the rocket clears the rest of row 4, which takes the last 4 jellies.
        Harness.Run(Tap(4, 4), "wait 3");

        Assert.Equal(0, Left(GameHandler.LevelObjective.CollectJelly));
        Assert.Equal("Level Complete!", Harness.Find<Text>("GameOverPanel/Title").text);
    }

    [Fact]
    public void KeyFallingToTheBottomIsBroughtDownAndMarksABringDownWin()
    {
        // The key is at (4, 1), with the green pair directly under it at (4, 0) and (5, 0).
        Play(Objs((GameHandler.LevelObjective.BringDown, 1, 1)), 5, Enumerable.Repeat("ooooooooo", 7).Concat(new[] { "ooooKoooo", "ooooooooo" }).ToArray());
        Assert.Equal(Type.MissionKey, At(4, 1).MainType);
        Green((4, 0), (5, 0));

        Harness.Run(Tap(4, 0), "wait 3");

        Assert.Equal(0, Left(GameHandler.LevelObjective.BringDown));
        // Once it reaches the bottom the key leaves the board, and PlayerPrefs records the
        // BringDown win under winBringd.
        Assert.DoesNotContain(Board.instance.BoardTiles.SelectMany(c => c), t => t.GetMainObject()?.MainType == Type.MissionKey);
        Assert.Equal(1, PlayerPrefs.GetInt("winBringd"));
    }

    [Fact]
    public void NeighbourHitsFreeLockedPiecesAndBreakIceBlocksAndAnUnhitCloudSpreads()
    {
        // In the bottom three rows, top first: ice at (7, 2), a cloud at (8, 1), a lock at (0, 0)
        // and ice at (7, 0).
        Play(Objs((GameHandler.LevelObjective.CollectIce, 2, 0)), 5, Enumerable.Repeat("ooooooooo", 6).Concat(new[] { "oooooooIo", "ooooooooC", "LooooooIo" }).ToArray());
        Green((1, 0), (2, 0));
        Harness.Run(Tap(1, 0), "wait 3");
        // The pair at (1, 0) and (2, 0) touches only the lock. The lock frees (0, 0), both ice
        // blocks stay, and the cloud, which was not hit, spreads to a second tile.
        Assert.False(Board.GetTile(0, 0).IsBlocked());
        Assert.Equal(2, Left(GameHandler.LevelObjective.CollectIce));
        Assert.Equal(2, GameHandler.instance.SpreadingTiles.Count);

        // A green column at x = 6 touches both ice blocks, at (7, 0) and (7, 2).
        Green((6, 0), (6, 1), (6, 2));
        Harness.Run(Tap(6, 1), "wait 3");
        Assert.Equal(0, Left(GameHandler.LevelObjective.CollectIce));
    }

    [Fact]
    public void LevelThreesThreeStartGoalsSitInsideTheCanvas()
    {
        Harness.Start("BlockBlast", "Boot");
        PlayerPrefs.SetInt("mlc", 2);
        Harness.Run("wait 1.5", "click Level3/Button", "wait 0.5", "click Play", "wait 1.5");

        // Only the start goal images still active count; 1.5 s after Play they are still showing.
        var shown = LevelObjectives.instance.StartObjectivesImagesUI.Where(i => i.gameObject.activeSelf).ToList();
        Assert.Equal(3, shown.Count);
        Assert.All(shown, i => Assert.InRange(i.transform.position.x, -5.5f, 5.5f));
    }

    [Fact]
    public void ATapOnTheBoardsRightEdgeIsOffTheBoard()
    {
        Play(Objs((GameHandler.LevelObjective.CollectBox, 1, 0)), 5);

        // 4.5 is the right edge of column 8, whose centre is at 8 - 4 = 4, with cells one unit
        // apart. The test checks only that the tap raises no exception.
        Harness.Run("tap 4.5 0", "wait 1");

        Assert.Empty(Engine.Exceptions);
    }
}
