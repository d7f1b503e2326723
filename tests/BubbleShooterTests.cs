/*
 * Plays the BubbleShooter game scene on small JSON levels. It checks popping and falling with
 * their scores, winning with saved progress, the out-of-moves panel, boosts and their purchase,
 * ball switching, pausing, and a bot's full run. Play sets the static GameHandler level fields
 * first, then starts the scene and waits for the grid to slide in. Shoot presses and releases at
 * one point, then waits for the shot to settle. At turns a top-down row number into the grid's
 * index so that tests can write rows as the level JSON does.
 */
using System.IO;
using System.Linq;
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class BubbleShooterTests
{
    /// <summary>Plays a level given as its grid, `{"x":{"row":"main-sub"}}` with rows from the top, until the grid has slid in.</summary>
    static void Play(string grid, int moves = 20, int level = 4)
    {
        GameHandler.BotTest = GameHandler.Editor = false;
        GameHandler.CurrentLevel = level;
        // For moves 5 the data reads {"s3":"600","mmax":"5","g":…}. A null grid passes null data;
        // the test that does this then finds five random rows.
        GameHandler.CurrentLevelData = grid == null ? null : "{\"s3\":\"600\",\"mmax\":\"" + moves + "\",\"g\":" + grid + "}";
        Harness.Start("BubbleShooter", "BubbleShooterGame");
        Harness.Run("wait 4");
    }

    static void Shoot(string at) => Harness.Run("down " + at, "up " + at, "wait 2.5");
    /// <summary>
    /// The index falls as the row rises: row 1 is MaxGameRowsY + ExtraYRows − 1.
    /// </summary>
    static Ball At(int x, int row) => GameGrid.instance.BallCellsGrid[x][GameGrid.MaxGameRowsY + GameGrid.ExtraYRows - row].ContainedBall;
    static string Text(string name) => Harness.Find<Text>(name).text;

    [Fact]
    public void ThreeOfAColourPopForRisingPointsAndWhatHungFromThemFalls()
    {
        // Column 5 holds two balls of type 1 in rows 1 and 2, and column 6 holds a block (7) in
        // row 3 beside them. The shot at (−0.1, 0) adds the third ball of that type.
        Play("{\"1\":{\"1\":\"1-0\"},\"5\":{\"1\":\"1-0\",\"2\":\"1-0\"},\"6\":{\"3\":\"7-0\"}}");
        var top = At(5, 1);
        var block = At(6, 3);

        Shoot("-0.1 0");
        // The block's height is read right after the shot, while it is still falling. The extra
        // second then lets it finish and go inactive.
        var fell = block.transform.position.y < 6;
        Harness.Run("wait 1");

        Assert.False(top.gameObject.activeSelf);
        Assert.Null(At(5, 2));
        Assert.Null(At(6, 3));
        Assert.True(fell);
        Assert.False(block.gameObject.activeSelf);
        Assert.Equal("70", Text("Canvas/Score")); // 15 + 20 + 25, and 10 for the block that fell
        Assert.Equal("19", Harness.Find<TextMesh>("Moves").text);
        Assert.NotNull(At(1, 1));
        Assert.False(BallsAnimations.instance.BallsHittedAnimating); // the block's wobble beside the shot is over
    }

    [Fact]
    public void TheLastBallWinsEachMoveLeftScoresAndProgressIsSaved()
    {
        Play("{\"4\":{\"1\":\"1-0\"},\"5\":{\"1\":\"1-0\"}}", moves: 5, level: 3);

        Shoot("-0.5 0");
        Harness.Run("wait 2");

        Assert.True(GameEvents.instance.DidWin);
        Assert.Equal(860, GameEvents.instance.Score); // 60 for the three, 4 moves left at 200
        Assert.Equal(3, PlayerPrefs.GetInt("mlc"));
        // The star count and score are stored per level (lsta3, lsco3), and mlc holds the highest
        // level completed.
        Assert.Equal(3, PlayerPrefs.GetInt("lsta3"));
        Assert.Equal(860, PlayerPrefs.GetInt("lsco3"));
        Assert.Equal("Level Complete!", Text("GameOverPanel/Title"));
        Assert.Same(PanelController.instance.GiftPanel, PanelController.instance.CurrentlyIn); // a third level's first win
    }

    [Fact]
    public void OutOfMovesTheNoMovesPanelSellsMoreOrTheLevelIsLost()
    {
        const string grid = "{\"1\":{\"1\":\"1-0\"},\"9\":{\"1\":\"1-0\"}}";
        // The level has one move and the wallet nine coins, so the shot uses the last move and
        // must open the NoMovesPanel.
        Play(grid, moves: 1);
        PlayerPrefs.SetInt("cur", 9);
        Shoot("0 0");
        Assert.Same(NoMovesPanel.instnace, PanelController.instance.CurrentlyIn);

        Harness.Run("click NoMovesPanel/MoreMoves", "wait 0.5");
        // Buying spends all nine coins and gives five moves.
        Assert.Equal("5", Harness.Find<TextMesh>("Moves").text);
        Assert.Equal(0, PlayerPrefs.GetInt("cur"));
        Assert.False(GameEvents.instance.IsGameOver);

        // The level is replayed fresh to take the other path, declining the offer.
        Play(grid, moves: 1);
        Shoot("0 0");
        Harness.Run("click NoMovesPanel/NoThanks", "wait 0.5");
        Assert.True(GameEvents.instance.DidLose);
        Assert.Equal("Level Failed", Text("GameOverPanel/Title"));
    }

    [Fact]
    public void ThirtyFiveMatchedBallsChargeTheBombAndItsShotClearsAroundIt()
    {
        // An ice ball in the corner, then four full rows of blue: one shot matches 38.
        var rows = Enumerable.Range(0, 10).Select(x => "\"" + x + "\":{" + string.Join(",", Enumerable.Range(1, 4)
            .Where(r => r % 2 == 0 || x > 0).Select(r => "\"" + r + "\":\"" + (x == 1 && r == 1 ? 8 : 1) + "-0\"")) + "}");
        Play("{" + string.Join(",", rows) + "}");
        var ice = At(1, 1);
        Harness.Run("click SuperBall", "wait 0.5");
        Assert.Same(BuyBoostPanel.instance, PanelController.instance.CurrentlyIn); // not charged: it is for sale
        Harness.Run("click BuyBoostPanel/Close", "wait 0.5");

        Shoot("0.2 0");
        Assert.Equal(Ball.BallType.Blue, ice.type); // the ice took the colour of the balls popped beside it
        // A fill of 1 or more means the bomb is charged from the matches of that one shot.
        Assert.True(Harness.Find<BoostGui>("Bomb").Fill.fillAmount >= 1);
        Harness.Run("click Bomb", "wait 2.5");
        Assert.Equal(BoostGui.BoostType.Bomb, PlayerHandler.instance.ShootingBall.boostType);

        // A shot into the top-left corner must reach the ice there and leave nothing on the grid,
        // which wins the level.
        Shoot("-4.4 8");
        Assert.False(ice.gameObject.activeSelf);
        Assert.True(GameEvents.instance.DidWin);
    }

    [Fact]
    public void SuperAimIsBoughtForFourCoinsTheBallsSwapAndTheMenuPauses()
    {
        Play(null);
        Assert.Equal(47, Object.FindObjectsOfType<Ball>().Count(b => b.GridCell != null)); // five random rows
        PlayerPrefs.SetInt("cur", 5);
        Harness.Run("click SuperAim", "wait 0.5", "click BuyUpgradePanel/Buy", "wait 0.5");
        Assert.True(PlayerHandler.instance.IsSuperAim);
        // The wallet goes from five coins to one after the four-coin price.
        Assert.Equal(1, PlayerPrefs.GetInt("cur"));

        // Both balls are captured before the switch so they can be compared after it.
        var (shooting, waiting) = (PlayerHandler.instance.ShootingBall, PlayerHandler.instance.WaitingBall);
        Harness.Run("click SwitchBall", "wait 0.5");
        Assert.Same(waiting, PlayerHandler.instance.ShootingBall);
        Assert.Same(shooting, PlayerHandler.instance.WaitingBall);

        Harness.Run("click Menu", "wait 0.5");
        Assert.Same(PanelController.instance.PauseGame, PanelController.instance.CurrentlyIn);
        // The pause panel must also block clicks on the board.
        Assert.True(InputHandler.instance.CantClick());
    }

    [Fact]
    public void TheBotPlaysLevelOneToAWinThatEndsAsAPlayersDoes()
    {
        // The shipped level 1 is read from the assets root as the level data.
        GameHandler.CurrentLevelData = File.ReadAllText(Path.Combine(Host.Root, "assets", "BubbleShooter", "Resources", "Json", "level1.txt"));
        GameHandler.CurrentLevel = 1;
        GameHandler.BotTest = true;
        GameHandler.Editor = false;
        try
        {
            Harness.Start("BubbleShooter", "BubbleShooterGame");
            // The bot gets up to 6000 frames; the finally clears BotTest even when the run throws.
            for (int i = 0; i < 6000 && !GameEvents.instance.IsGameOver; i++) Engine.Frame();
            Harness.Run("frames 2");
        }
        finally { GameHandler.BotTest = false; }

        Assert.True(GameEvents.instance.DidWin);
        Assert.True(GameEvents.instance.MovesPlayed < 20);
        Assert.Equal("Level Complete!", Text("GameOverPanel/Title"));
        Assert.Equal(1, PlayerPrefs.GetInt("mlc"));
        Assert.Contains(Debug.Lines, l => l.StartsWith("BOT level 1 won"));
        // Editor is false, so the way back to the builder must stay hidden.
        Assert.False(Host.Find("BackToEditor").activeSelf);
    }

    [Fact]
    public void AWinOnTheLastMoveSavesTheScoreAndStarThatTheLevelEndsWith()
    {
        // Five blocks hang from the blues: they don't count toward the win and fall after it.
        Play("{\"5\":{\"1\":\"1-0\",\"2\":\"1-0\"},\"6\":{\"3\":\"7-0\",\"4\":\"7-0\",\"5\":\"7-0\",\"6\":\"7-0\",\"7\":\"7-0\"}}", moves: 1);
        // With one move, this shot is also the last move of the level.
        Shoot("-0.1 0");

        Assert.Equal("Level Complete!", Text("GameOverPanel/Title"));
        Assert.Equal("110", Text("Canvas/Score")); // 15 + 20 + 25, and 10 for each block
        Assert.Equal(110, PlayerPrefs.GetInt("lsco4"));
        // Both keys end in 4 because Play defaults to level 4.
        Assert.Equal(1, PlayerPrefs.GetInt("lsta4"));
    }

    [Fact]
    public void ASuperBallWhoseLineLeavesOverTheWallsPopsTheBallsOnItAndTheTurnGoesOn()
    {
        // Fifty rows on the right: the top bar stands above the walls, so the line up the side leaves the play area.
        Play("{\"9\":{" + string.Join(",", Enumerable.Range(1, 50).Select(r => "\"" + r + "\":\"1-0\"")) + "}}");
        PlayerPrefs.SetInt("cur", 9);
        // Nine coins buy the super ball, and a second click loads it into the shooter.
        Harness.Run("wait 10", "click SuperBall", "wait 0.5", "click BuyBoostPanel/Buy", "wait 0.5", "click SuperBall", "wait 2.5");
        Assert.Equal(BoostGui.BoostType.SuperBall, PlayerHandler.instance.ShootingBall.boostType);

        Shoot("1.02 0");
        Assert.Equal("595", Text("Canvas/Score")); // nine on the line pop, 15 to 55, and the 28 below them fall
        Assert.Equal(BoostGui.BoostType.Non, PlayerHandler.instance.ShootingBall.boostType); // the next ball is ready
    }
}
