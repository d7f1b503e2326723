using System.Linq;
using BrickShooter;
using BrickShooter.Builder;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using T = BrickShooter.Block.BlockType;

public class BrickShooterTests
{
    static string Cell(int x, int y, T type) => $"\"{x * 25 + y}\":{{\"X\":\"{x}\",\"Y\":\"{y}\",\"M\":\"{(int)type}\"}}";

    /// <summary>
    /// The game scene on a level of these cells and a collect block out of sight at the top (the
    /// board moves down only while rows wait above), once the board has scrolled in. Column 3 is
    /// straight above the launcher.
    /// </summary>
    static Board Play(int moves, params string[] cells)
    {
        GameHandler.LevelJson = JSON.Parse("{\"board\":{" + string.Join(",", cells.Append(Cell(6, 20, T.BlockCollect))) + "},\"rules\":{\"score\":\"5\",\"moves\":\"" + moves + "\"}}").AsObject;
        GameHandler.LevelNumber = 3;
        Harness.Start("BrickShooter", "BrickShooterGame");
        Harness.Run("wait 5");
        return Board.instance;
    }

    static string Text(string name) => Harness.Find<Text>(name).text;
    static Projectile[] Balls => Shooter.instance.Projectiles.ToArray();

    [Fact]
    public void ALevelFromTheMapAimsFiresAndEndsTheTurn()
    {
        Harness.Start("BrickShooter", "Boot");
        Harness.Run("wait 1.5", "click Level1/Button", "wait 0.5", "click Play", "wait 5");
        Assert.Equal("BrickShooterGame", Engine.ActiveScene);
        Assert.Equal(26, Engine.Objects.Count(g => g.GetComponent<Block>() != null && g.transform.parent != null));

        Harness.Run("down -2 -3");
        // The path runs to the left wall and shows three dots past it.
        Assert.InRange(Engine.Objects.Count(g => g.name == "PathDot(Clone)" && g.activeSelf), 10, 20);
        Harness.Run("up -2 -3", "wait 0.2");
        Assert.Equal(0, Engine.Objects.Count(g => g.name == "PathDot(Clone)" && g.activeSelf));
        Assert.False(Shooter.instance.CanShoot);
        Assert.Equal("14", Text("Moves"));

        Harness.Run("wait 6");
        Assert.True(Shooter.instance.CanShoot);
        Assert.True(int.Parse(Text("Score")) > 0);
        Assert.All(Balls, b => Assert.True(Vector3.Distance(Shooter.instance.transform.position, b.transform.position) < 0.001f));
    }

    [Fact]
    public void HitsTakeLivesAndScoreABlockAtZeroBreaksAndTheBoardMovesDown()
    {
        var board = Play(10, Cell(3, 6, T.Block), Cell(0, 7, T.Block));
        Block block = board.GetBlock(3, 6), above = board.GetBlock(0, 7);
        int lives = block.lives;

        Harness.Run("tap 0 0", "wait 2");
        Assert.Equal(lives - 3, block.lives);
        Assert.Equal("3", Text("Score"));
        Assert.Equal(-0.5f, above.transform.position.y, 3);

        block.lives = 2;
        Harness.Run("tap 0 0", "wait 3"); // the last ball goes on up to the top wall
        Assert.False(block.gameObject.activeSelf);
        Assert.Equal("14", Text("Score")); // 1 for the hit that leaves a life, 10 for the break
        Assert.Equal(-1.5f, above.transform.position.y, 3);
        Assert.True(Shooter.instance.CanShoot);
    }

    [Fact]
    public void TheLevelIsWonWhenTheLastCollectBlockBreaksAndLostWhenMovesRunOut()
    {
        var board = Play(1, Cell(3, 6, T.BlockCollect));
        board.GetBlock(3, 6).lives = 1;
        board.GetBlock(6, 20).OnHit(100, null); // the one out of sight breaks first
        Harness.Run("tap 0 0", "wait 2");
        Assert.Equal("Level Complete!", Text("GameOverPanel/Title"));
        Assert.Equal(3, PlayerPrefs.GetInt("mlc"));
        Assert.Equal(2, PlayerPrefs.GetInt("lsta3")); // the win and the level's 5 points, not 90% of all
        Assert.True(Host.Find("GiftPanel").activeSelf); // first win of a third level

        Play(1, Cell(3, 6, T.BlockCollect));
        Harness.Run("tap 0 0", "wait 2");
        Assert.Equal("Level Failed", Text("GameOverPanel/Title"));
        Assert.Equal(0, PlayerPrefs.GetInt("mlc"));
    }

    [Fact]
    public void BoostsAreBoughtAtNoneThenAddABallBlastAnAreaAndShowTheWholePath()
    {
        var board = Play(10, Cell(2, 6, T.Block), Cell(3, 6, T.Block), Cell(4, 6, T.Block), Cell(3, 8, T.Block), Cell(3, 9, T.Block));
        Assert.True(Host.Find("SuperBall/Image - Plus").activeSelf);
        PlayerPrefs.SetInt("cur", 20);
        Harness.Run("click SuperBall", "wait 0.5", "click BuyBoostPanel/Buy", "wait 0.5");
        Assert.Equal(11, PlayerPrefs.GetInt("cur"));
        Assert.Equal("3", Text("SuperBall/Text - ObjectiveCount"));

        Harness.Run("click SuperBall", "wait 1");
        Assert.Equal(2, PlayerPrefs.GetInt("SuperBallbs"));
        Assert.Equal(3, Balls.Max(b => b.StartDamage));
        Assert.Equal(4, Balls.Length);

        PlayerPrefs.SetInt("Bombbs", 1);
        Harness.Run("click Bomb", "tap 0 -1.5", "wait 0.5");
        Assert.False(board.GetBlock(2, 6).gameObject.activeSelf || board.GetBlock(3, 6).gameObject.activeSelf || board.GetBlock(4, 6).gameObject.activeSelf);
        Assert.True(board.GetBlock(3, 8).lives > 0); // two rows up: outside the 3 by 3
        Assert.Equal(0, PlayerPrefs.GetInt("Bombbs"));
        Assert.Equal("10", Text("Moves"));

        Harness.Run("wait 1", "down 0.5 0");
        int shortPath = Engine.Objects.Count(g => g.name == "PathDot(Clone)" && g.activeSelf);
        PlayerPrefs.SetInt("SuperAimbs", 1);
        Harness.Run("up -5 -9", "click SuperAim", "down 0.5 0");
        Assert.True(Shooter.instance.IsSuperAim);
        Assert.True(Engine.Objects.Count(g => g.name == "PathDot(Clone)" && g.activeSelf) > shortPath + 5);
    }

    [Fact]
    public void TheMagnetBringsTheBallsInTheAirDown()
    {
        Play(10, Cell(3, 6, T.Block));
        // Near the wall the balls bounce a long way up between the walls.
        Harness.Run("tap 3.4 -2.9", "wait 0.5");
        Assert.True(Host.Find("Magnet").activeInHierarchy);
        Harness.Run("click Magnet", "wait 1.2");
        Assert.True(Shooter.instance.CanShoot);
        Assert.Equal("9", Text("Moves"));

        // Switched off while shown, each is hidden then and shows again when next due: the bottom
        // panel at the turn's end, the magnet on the next volley.
        GameObject magnet = Host.Find("Magnet"), bottom = Host.Find("BottomPanel");
        bottom.SetActive(false);
        Harness.Run("tap 0 0", "wait 0.5");
        magnet.SetActive(false);
        Harness.Run("wait 3", "tap 0 0", "wait 0.5");
        Assert.True(magnet.activeSelf);
        Assert.True(bottom.activeSelf);
    }

    [Fact]
    public void AStopperHoldsABallUntilTheOthersAreBack()
    {
        var board = Play(10, Cell(3, 6, T.BlockStop), Cell(3, 7, T.Block));
        board.GetBlock(3, 6).lives = 50;
        Harness.Run("tap 0 0", "wait 0.3");
        // The first ball has waited under the stopper since it hit it; the last is still on its way.
        Assert.Equal(-2f, Balls[0].transform.position.y, 3);
        Harness.Run("wait 2");
        Assert.All(Balls, b => Assert.Equal(-4f, b.transform.position.y, 3));
        Assert.True(Shooter.instance.CanShoot);
        Assert.Equal(47, board.GetBlock(3, 6).lives);
    }

    [Fact]
    public void ABallHeldAfterABounceStaysWhenABlockBreaks()
    {
        var board = Play(10, Cell(3, 6, T.BlockStop), Cell(0, 7, T.Block));
        board.GetBlock(3, 6).lives = 50;
        // Off the right wall into the stopper's right side: the first ball is held, the others are on their way.
        Harness.Run("tap 3 -3", "wait 0.65");
        var held = Balls[0].transform.position;
        board.GetBlock(0, 7).OnHit(100, null);
        Harness.Run("wait 0.1");
        Assert.Equal(held.x, Balls[0].transform.position.x, 3);
        Assert.Equal(held.y, Balls[0].transform.position.y, 3);
    }

    [Fact]
    public void GiftsGiveEachOfTheirThreeKinds()
    {
        var board = Play(10, Enumerable.Range(0, 7).SelectMany(x => new[] { Cell(x, 6, T.BlockGift), Cell(x, 7, T.BlockGift) }).ToArray());
        var kinds = Enumerable.Range(0, 7).SelectMany(x => new[] { board.GetBlock(x, 6), board.GetBlock(x, 7) }).Select(b => ((BlockGift)b).giftType).Distinct();
        Assert.Equal(3, kinds.Count());
    }

    [Fact]
    public void TheBotsBallsWaitAtTheStopperNotAtTheirNextBounce()
    {
        var board = Play(10, Cell(3, 6, T.BlockStop), Cell(3, 7, T.Block));
        board.GetBlock(3, 6).lives = 50;
        new GameObject("Bot").AddComponent<Bot>();
        // Off the right wall into the stopper's right side; from there they would go on to the wall.
        InputHandler.instance.OnMouseUp(new Vector3(3, -3, 0));
        for (int i = 0; i < 120 && !Shooter.instance.CanShoot; i++) Engine.Frame();
        Assert.Equal(0.5f, Shooter.instance.transform.position.x, 2);
    }
}

public class BrickShooterBuilderTests
{
    static string Temp()
    {
        var data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "factory-tests", "bs" + System.Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(data, "Resources", "Json"));
        return data;
    }

    /// <summary>The builder, writing its levels under a folder of its own. Cell (x, y) is at (0.7x - 4.1, 0.7y - 8.4).</summary>
    static LevelBuilderHandler Builder()
    {
        Harness.Start("BrickShooter", "BrickShooterBuilder");
        Application.dataPath = Temp();
        return LevelBuilderHandler.instance;
    }

    static T[] Types(LevelBuilderHandler h, int rows) => Enumerable.Range(0, 7).SelectMany(x => Enumerable.Range(0, rows).Select(y => h.AllCellsXY[x][y].MainType)).ToArray();

    [Fact]
    public void ALevelBuiltSavedAndLoadedBackHasItsBlocksAndRulesAndPlays()
    {
        var h = Builder();
        // A cell's button click comes after the release: the press's empty box does not undo it.
        Harness.Run("down -4.1 -8.4", "up -4.1 -8.4", "click Cell(Clone)", "frames 3");
        Assert.Single(LevelBuilderInput.instance.SelectedCells);
        // Row 0 by a drag one way, cells 2 to 4 of row 2 by a drag the other way.
        Harness.Run("down -4.5 -8.8", "move 0.5 -8", "up 0.5 -8", "frames 2");
        Assert.Equal(7, LevelBuilderInput.instance.SelectedCells.Count);
        Harness.Run("click Block", "down -1 -6.5", "move -3 -7.3", "up -3 -7.3", "frames 2");
        Assert.Equal(new[] { 2, 3, 4 }, LevelBuilderInput.instance.SelectedCells.Select(c => c.IndexX).OrderBy(x => x));
        Assert.All(LevelBuilderInput.instance.SelectedCells, c => Assert.Equal(2, c.IndexY));
        Harness.Run("key LeftShift down");
        h.AllCellsXY[6][5].OnClick();
        Harness.Run("key LeftShift up", "click BlockCollect", "type Level 7", "type Moves 9", "type Score 30", "click Save");
        var built = Types(h, 6);

        Harness.Run("click Random", "type Moves 1", "click Load");
        Assert.Equal(built, Types(h, 6));
        Assert.Equal(new[] { "9", "30" }, new[] { h.MovesInputField.text, h.ScoreInputField.text });

        Harness.Run("click PlayLevel", "wait 5");
        Assert.Equal("BrickShooterGame", Engine.ActiveScene);
        Assert.Equal(7, GameHandler.LevelNumber);
        Assert.Equal("9", Harness.Find<Text>("Moves").text);
        Assert.Equal("4", Harness.Find<Text>("Collect").text);
        Assert.Equal(T.Block, Board.instance.GetBlock(0, 0).type);
        Assert.Equal(T.BlockCollect, Board.instance.GetBlock(6, 5).type);
        Assert.Null(Board.instance.GetBlock(0, 1));
    }

    [Fact]
    public void ARandomLevelKeepsEachPassToItsBands()
    {
        var h = Builder();
        for (int i = 0; i < 3; i++)
        {
            Harness.Run("click Random");
            int Count(T type, int from, int rows) => Enumerable.Range(from, System.Math.Min(rows, 25 - from)).Sum(y => Enumerable.Range(0, 7).Count(x => h.AllCellsXY[x][y].MainType == type));
            // One collect block in each band of six rows, at most one gift and three ball blocks in each band of three.
            Assert.All(new[] { 0, 6, 12, 18, 24 }, y => Assert.Equal(1, Count(T.BlockCollect, y, 6)));
            Assert.All(Enumerable.Range(0, 9), b => Assert.InRange(Count(T.BlockGift, 3 * b, 3), 0, 1));
            Assert.All(Enumerable.Range(0, 9), b => Assert.InRange(Count(T.BlockProjectile, 3 * b, 3), 0, 3));
            Assert.All(new[] { 0, 10, 20 }, y => Assert.InRange(Count(T.BlockStop, y, 10), 0, 1));
        }
    }

    [Fact]
    public void TheBotPlaysALevelTenTimesAndWritesItsAverageMoves()
    {
        var h = Builder();
        var level = System.IO.File.ReadAllText(System.IO.Path.Combine(Host.Root, "assets", "BrickShooter", "Resources", "Json", "level1.txt"));
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.dataPath, "Resources", "Json", "level1.txt"), level);
        h.BotLevelCount = 0;

        Harness.Run("click BotPlay");
        for (int i = 0; i < 600 && !Debug.Lines.Contains("WARNING: BOT Finish "); i++) Harness.Run("wait 1");

        var log = Debug.Lines.Single(l => l.StartsWith("WARNING: BOT Level 1 ")).Split(' ');
        int low = int.Parse(log[5]), high = int.Parse(log[7]), avrg = int.Parse(log[9]);
        Assert.InRange(avrg, low, high);
        Assert.True(high <= 15);
        var saved = JSON.Parse(System.IO.File.ReadAllText(Application.dataPath + "/BrickShooter/JsonBrickShooter/level1.txt"));
        Assert.Equal(avrg.ToString(), saved["rules"]["moves"].Value);
        Assert.Equal(JSON.Parse(level)["board"].ToString(), saved["board"].ToString());
    }

    [Fact]
    public void ALevelSavedWithNoScorePlaysAndItsWinEarnsTheScoreStar()
    {
        var h = Builder();
        Harness.Run("key LeftShift down", "frames 2");
        h.AllCellsXY[3][6].OnClick();
        h.AllCellsXY[6][20].OnClick();
        Harness.Run("key LeftShift up", "click BlockCollect", "type Level 7", "type Moves 9", "click Save", "click PlayLevel", "wait 5");
        Board.instance.GetBlock(3, 6).lives = 1;
        Board.instance.GetBlock(6, 20).OnHit(100, null);
        Harness.Run("tap 0 0", "wait 2");
        Assert.Equal("Level Complete!", Harness.Find<Text>("GameOverPanel/Title").text);
        Assert.Equal(2, PlayerPrefs.GetInt("lsta7")); // the win and the score, not 90% of all
    }
}
