/*
 * Plays match-three levels through the host: loading a level from the map, swaps that match or
 * swap back, and rockets from four in a line. It also covers winning and losing, the Wand, Hammer
 * and Brush boosts and buying one, a key objective, shuffling a board with no move, and a move
 * whose lines chain through a rocket. Play loads level 1 with chosen moves and collect count and
 * repaints the board so no line stands. Each test then paints the pieces it needs and drags or
 * taps by tile position. Tiles run x 0 to 8 and y 0 to 11 from the bottom, and pieces above a
 * cleared tile fall into it, which the asserts check by object identity.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MatchThree;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Color = MatchThree.PlayObject.PlayObjectColor;
using Type = MatchThree.PlayObject.PlayObjectType;

public class MatchThreeTests
{
    /// <summary>
    /// Reads a level file from the host's asset folder as a JSON object that Play can edit before
    /// the game reads it.
    /// </summary>
    static JSONClass Level(int n) =>
        JSON.Parse(File.ReadAllText(Path.Combine(Host.Root, "assets", "MatchThree", "Resources", "Json", "level" + n + ".txt"))).AsObject;

    /// <summary>
    /// Level 1 (collect red and yellow) with the given moves and count, its board painted so that
    /// no line of three stands and the one move left is in column 8 (swap its top two).
    /// </summary>
    static void Play(string moves = "20", string count = "30")
    {
        var level = Level(1);
        // The move limit and the TotalCount of objective entry 1 are overwritten with the given
        // strings.
        level["rules"]["moves"] = moves;
        level["objs"]["1"]["TotalCount"] = count;
        // Set before the scene starts so that the game builds this edited level as number 1.
        GameHandler.LevelJson = level;
        GameHandler.LevelNumber = 1;
        Harness.Start("MatchThree", "MatchThreeGame");
        Harness.Run("wait 0.5");
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 12; y++)
                Paint(x, y, (Color)((x + 2 * y) % 5 + 1));
        Paint(8, 8, Color.Red);
        Paint(8, 9, Color.Red);
    }

    static Tile T(int x, int y) => Board.GetTile(x, y);
    static PlayObject Obj(int x, int y) => T(x, y).GetMainObject();
    static void Paint(int x, int y, Color c) => Obj(x, y).ChangeType(Type.Normal, new CounterByReferance(), 0, c);
    /// <summary>
    /// Invariant culture keeps a dot as the decimal point in the coordinates sent to the host.
    /// </summary>
    static string At(Tile t) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", t.transform.position.x, t.transform.position.y);
    /// <summary>
    /// Press, move, release, then three seconds for the swap, clears and falls to finish.
    /// </summary>
    static void Drag(Tile from, Tile to) => Harness.Run("down " + At(from), "move " + At(to), "up " + At(to), "wait 3");

    [Fact]
    public void PlayFromTheMapOpensTheLevelsBoard()
    {
        Harness.Start("MatchThree", "Boot");
        Harness.Run("wait 1.5", "click Level1/Button", "wait 0.5", "click Play", "wait 1");

        Assert.Equal("MatchThreeGame", Engine.ActiveScene);
        // 108 is the 9 by 12 board, fully filled.
        Assert.Equal(108, Board.instance.BoardTiles.Sum(c => c.Count(t => t.GetMainObject() != null)));
        Assert.Equal("20", Harness.Find<Text>("TopBar/Moves").text);
        Assert.Equal(2, LevelObjectives.instance.AnalizedObjectives.Count);
    }

    [Fact]
    public void SwapThatLinesUpThreeClearsThemAndThePiecesAboveFall()
    {
        Play();
        Paint(1, 0, Color.Red);
        Paint(2, 1, Color.Red);
        var above = new[] { Obj(0, 1), Obj(1, 1), Obj(2, 0) };

        // (2,1) moves down to complete row 0 from x 0 to 2; the piece from (2,0) goes up and falls
        // back once the row clears.
        Drag(T(2, 1), T(2, 0));

        Assert.Same(above[0], Obj(0, 0));
        Assert.Same(above[1], Obj(1, 0));
        Assert.Same(above[2], Obj(2, 0));
        // A matching swap uses one of the 20 moves.
        Assert.Equal(19, GameHandler.instance.MaxMoves);
        Assert.Equal(12, LevelObjectives.instance.AnalizedObjectives[0].CurrentCount);
    }

    [Fact]
    public void SwapWithNoMatchSwapsBackAndCostsNoMove()
    {
        Play();
        var piece = Obj(4, 4);

        Drag(T(4, 4), T(5, 4));

        // No line forms, so the piece returns to (4, 4), no move is spent and input opens again.
        Assert.Same(piece, Obj(4, 4));
        Assert.Equal(20, GameHandler.instance.MaxMoves);
        Assert.True(GameHandler.instance.CanClick);
    }

    [Fact]
    public void FourInALineMakeARocketThatClearsItsLineWhenMatched()
    {
        Play();
        foreach (var (x, y) in new[] { (3, 3), (6, 3), (5, 4) })
            Paint(x, y, Color.Red);
        // The red from (5,4) lands on (5,3) and makes four in row 3 from x 3 to 6; the rocket
        // appears where it landed.
        Drag(T(5, 4), T(5, 3));
        Assert.Equal(Type.Horizontal, Obj(5, 3).MainType);
        Assert.Equal(Color.Red, Obj(5, 3).SubType);

        Paint(4, 4, Color.Red);
        var row4 = Enumerable.Range(0, 9).Select(x => Obj(x, 4)).ToList();
        var above = Obj(5, 6);
        // The red moved to (5,4) lines up with the rocket below and (5,5) above in column 5, and
        // the matched rocket clears row 3.
        Drag(T(4, 4), T(5, 4));

        // The rocket's row is gone and the row above fell into it; its own column lost three.
        foreach (int x in new[] { 0, 1, 2, 3, 6, 7, 8 })
            Assert.Same(row4[x], Obj(x, 3));
        Assert.Same(above, Obj(5, 3));
    }

    [Fact]
    public void LevelIsWonWhenTheObjectivesAreDoneAndLostWhenMovesRunOut()
    {
        // Five moves and a shared collect count of 6.
        Play(moves: "5", count: "6");
        Paint(1, 0, Color.Red);
        Paint(2, 1, Color.Red);
        Paint(7, 0, Color.Yellow);
        Paint(5, 1, Color.Yellow);
        // The collect count is shared: 3 red, 3 yellow.
        Drag(T(2, 1), T(2, 0));
        // After the first match the count stands at 3 of 6, so the level is not over yet.
        Assert.False(GameOverPanel.instnace.IsIn);
        Drag(T(5, 1), T(5, 0));

        Assert.Equal("Level Complete!", GameOverPanel.instnace.TitleText.text);
        // Prefs come from a fresh folder at each start, so these values can only come from this
        // win.
        Assert.Equal(1, PlayerPrefs.GetInt("mlc"));
        Assert.True(PlayerPrefs.GetInt("lsta1") >= 1);
        Assert.Equal(GameHandler.instance.ScoreMade, PlayerPrefs.GetInt("lsco1"));

        // One move and the default count of 30: the three-piece match uses the move without
        // finishing the objectives, so the level fails.
        Play(moves: "1");
        Paint(1, 0, Color.Red);
        Paint(2, 1, Color.Red);
        Drag(T(2, 1), T(2, 0));

        Assert.Equal("Level Failed", GameOverPanel.instnace.TitleText.text);
        // This start brought new prefs, so mlc is back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("mlc"));
    }

    [Fact]
    public void WandClearsTheTileAndHammerTheSquareAroundIt()
    {
        Play();
        var above = Obj(4, 5);
        Harness.Run("click Wand");
        // The Wand clears only (4, 4), so the piece from (4, 5) falls one row.
        Harness.Run("tap " + At(T(4, 4)), "wait 3");
        Assert.Same(above, Obj(4, 4));

        above = Obj(4, 7);
        var side = Obj(3, 7);
        // The Hammer clears the 3 by 3 square from (3,3) to (5,5), so pieces from row 7 fall three
        // rows.
        Harness.Run("click Hammer", "tap " + At(T(4, 4)), "wait 3");
        Assert.Same(above, Obj(4, 4));
        Assert.Same(side, Obj(3, 4));

        // Each boost used once leaves 1 in its prefs count and on its button; using boosts spends
        // no move.
        Assert.Equal(1, PlayerPrefs.GetInt("Wand"));
        Assert.Equal(1, PlayerPrefs.GetInt("Hammer"));
        Assert.Equal("1", Harness.Find<Text>("Hammer/Count").text);
        Assert.Equal(20, GameHandler.instance.MaxMoves);
    }

    [Fact]
    public void BrushRecoloursTheSquareAroundTheTileAndMatchesIt()
    {
        Play();
        Harness.Run("click Brush", "tap " + At(T(4, 4)), "wait 1");
        // Radius 1 is the 3 by 3 square around the tapped tile, all one colour after the brush.
        var square = Board.instance.GetAroundTiles(T(4, 4), 1);
        Assert.Single(square.Select(t => t.GetMainObject().SubType).Distinct());

        Harness.Run("wait 4");
        // The recoloured square then matches; 90 is nine pieces at the ten points each that the
        // last test also counts on.
        Assert.True(GameHandler.instance.ScoreMade >= 90);
        Assert.Equal(1, PlayerPrefs.GetInt("Brush"));
    }

    [Fact]
    public void BoostWithNoCountLeftIsBoughtForNineCoins()
    {
        Play();
        PlayerPrefs.SetInt("Wand", 0);
        PlayerPrefs.SetInt("cur", 20);
        // Refreshes the boost buttons after their prefs were changed.
        BoostsHandler.instance.InitBoostsUI();

        Harness.Run("click Wand", "wait 0.5", "click BuyBoostPanel/Buy", "wait 0.5");

        // The purchase gives three Wands for 9 of the 20 coins.
        Assert.Equal(3, PlayerPrefs.GetInt("Wand"));
        Assert.Equal(11, PlayerPrefs.GetInt("cur"));
        Assert.Equal("3", Harness.Find<Text>("Wand/Count").text);
    }

    [Fact]
    public void KeyBroughtToTheBottomCountsForItsObjective()
    {
        GameHandler.LevelJson = Level(3);
        Harness.Start("MatchThree", "MatchThreeGame");
        Harness.Run("wait 0.5");
        // The first key objective of level 3; its key piece starts at the top of column 1.
        var key = LevelObjectives.instance.GetObjectivesKeys()[0];
        Assert.Equal(Type.MissionKey, Obj(1, 11).MainType);
        Assert.Equal(key.SubType, Obj(1, 11).SubType);

        // A vertical rocket under it clears the column; the key stays and falls to the bottom.
        Obj(1, 0).ChangeType(Type.Vertical, new CounterByReferance(), 0, Color.None);
        // Four seconds let the column clear and the key fall to the bottom.
        Harness.Run("click Wand", "tap " + At(T(1, 0)), "wait 4");

        Assert.Equal(0, key.CurrentCount);
        Assert.Equal("0", Harness.Find<Text>("Objective1/Count").text);
        // The key has left column 1 once it reached the bottom.
        Assert.DoesNotContain(Board.instance.BoardTiles[1], t => t.GetMainObject().MainType == Type.MissionKey);
    }

    [Fact]
    public void BoardWithNoMoveLeftIsShuffled()
    {
        Play();
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 12; y++)
                Paint(x, y, (Color)(1 + x % 2 + 2 * (y % 2)));
        Assert.Empty(GameHandler.instance.GetAllHints());
        var pieces = Board.instance.BoardTiles.SelectMany(c => c).Select(t => t.GetMainObject()).ToList();

        // Starts the game's logic pass with no matches on a board that has no move left.
        GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(new List<MatchResult>(), true));
        Harness.Run("wait 5");

        Assert.NotEmpty(GameHandler.instance.GetAllHints());
        // The list was built column by column, so a piece's old index is x * 12 + y; after the
        // shuffle some piece sits elsewhere.
        Assert.Contains(Board.instance.BoardTiles.SelectMany(c => c), t => pieces.IndexOf(t.GetMainObject()) != t.GetX() * 12 + t.GetY());
        Assert.True(GameHandler.instance.CanClick);
    }

    [Fact]
    public void LineWhoseStarterAnEarlierLinesRocketTookStillClearsAndTheMoveEnds()
    {
        Play();
        Paint(3, 4, Color.Red);
        Paint(5, 4, Color.Red);
        Obj(2, 4).ChangeType(Type.Horizontal, new CounterByReferance(), 0, Color.Red);
        Paint(5, 5, Color.Green);
        Paint(5, 7, Color.Green);

        // Red in at (4, 4) lines up with the rocket, whose row takes the green that comes to (5, 4)
        // to head the four greens of column 5.
        Drag(T(4, 4), T(5, 4));
        // Five more seconds for the chained clears and the refill to settle.
        Harness.Run("wait 5");

        // The rocket's row and the three greens above it: 12 pieces at least.
        Assert.True(GameHandler.instance.ScoreMade >= 120);
        // A full board, one spent move and open input show the chain finished and refilled.
        Assert.Equal(108, Board.instance.BoardTiles.Sum(c => c.Count(t => t.GetMainObject() != null)));
        Assert.Equal("19", Harness.Find<Text>("TopBar/Moves").text);
        Assert.True(GameHandler.instance.CanClick);
    }
}
