/*
 * Tracks the level's remaining scorable balls, the move count and the score, and decides win or
 * loss. Grid generation and shots add balls to the tracked list, and pops and falls remove them.
 * Each removal may set DidWin. OnFinishTurn then ends the level on a win, or offers more moves or
 * loses when balls remain and no moves are left. LevelCompleted runs once and turns leftover moves
 * into score before the win screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BubbleShooter
{
public class GameEvents : MonoBehaviour
{
    public const int BaseScoreValue = 10;
    /// <summary>
    /// Balls whose removal can finish the level; the Contains checks keep each ball in it at most
    /// once.
    /// </summary>
    private List<Ball> TotalBallsInGame = new List<Ball>();
    static System.Action AfterLevelSetUp;

    public bool DidWin = false;
    public bool DidLose = false;
    public bool IsGameOver = false;

    public int MaxMoves;
    public int MovesUsed;
    public int MovesPlayed;

    public int Score = 0;
    public int StarsCount;
    public int MaxScore;

    public static GameEvents instance;
    void Awake()
    {
        instance = this;
    }

    #region Ball update
    public void OnLevelGeneratedBall(Ball ball)
    {
        if (!TotalBallsInGame.Contains(ball))
            TotalBallsInGame.Add(ball);
    }
    public void OnBallDestroyed(Ball ball)
    {
        if (TotalBallsInGame.Contains(ball))
            TotalBallsInGame.Remove(ball);

        CheckLevelGoals();
    }
    public void OnBallFallDown(Ball ball)
    {
        if (TotalBallsInGame.Contains(ball))
            TotalBallsInGame.Remove(ball);

        CheckLevelGoals();
    }
    public void OnBallShooted(Ball ball)
    {
        // Only plain balls join the tracked list; a boost shot still costs a move but never holds
        // back the win.
        if (!TotalBallsInGame.Contains(ball) && ball.boostType == BoostGui.BoostType.Non)
            TotalBallsInGame.Add(ball);

        MovesUsed++;
        int MovesLeft = MaxMoves - MovesUsed;
        GameGui.instance.OnMovesChange(MovesLeft);
    }
    public void OnDidntGetMoreMoves()
    {
        DidLose = true;
        LevelCompleted();
    }
    #endregion

    void CheckLevelGoals()
    {
        // The win is completed in OnFinishTurn, once the shot's last pops and falls are scored.
        if (TotalBallsInGame.Count == 0)
        {
            DidWin = true;
        }
    }
    public void OnFinishTurn()
    {
        if (DidWin)
            LevelCompleted();
        if (TotalBallsInGame.Count > 0)
        {
            int MovesLeft = MaxMoves - MovesUsed;
            if (MovesLeft <= 0)
            {
                if (!GameHandler.BotTest)
                {
                    NoMovesPanel.instnace.Show();
                }
                else
                {
                    // In bot test runs the lose path runs at once instead of waiting on the panel.
                    instance.OnDidntGetMoreMoves();
                }
            }
        }
    }
    public void OnMoreMoves(int amount)
    {
        // Lowering MovesUsed raises the moves left: MaxMoves 20, MovesUsed 20 and amount 5 leave 5
        // moves.
        MovesUsed -= amount;

        int MovesLeft = MaxMoves - MovesUsed;
        GameGui.instance.OnMovesChange(MovesLeft);
    }

    void LevelCompleted()
    {
        // The guard ends the level once, even if both the win and no-moves paths reach here.
        if (IsGameOver)
            return;

        IsGameOver = true;
        // Snapshot taken before AddBallsLeftScore advances MovesUsed up to MaxMoves.
        MovesPlayed = MovesUsed;

        if (DidWin)
        {
            System.Action ShowWin = delegate
            {
                GameGui.instance.OnGameWin();
            };
            AddBallsLeftScore(ShowWin);
        }
        else
        {
            GameGui.instance.OnGameLose();
        }
    }
    void AddBallsLeftScore(System.Action onFinish)
    {
        // Leftover moves are used up one by one. With MaxMoves 20 and MovesUsed 17 the loop runs
        // three times, and only the third pass hands onFinish on, so the win screen waits for the
        // last bonus. With no moves left, both branches below call onFinish at once.
        int MovesLeft = MaxMoves - MovesUsed;
        int MovesLeftAtWin = MovesLeft;

        if (MovesLeft > 0)
        {
            while (MovesLeft > 0)
            {
                MovesUsed++;
                MovesLeft = MaxMoves - MovesUsed;

                if (GameHandler.ShowVisual())
                {
                    BallsAnimations.instance.ShootBallOnEnd(MovesLeft, MovesLeft > 0 ? null : onFinish, MovesLeftAtWin);
                }
                else
                {
                    // Without visuals the points come at once, and the last move calls onFinish.
                    Score += 200;
                    GameGui.instance.OnScoreChange(Score);
                    if (MovesLeft <= 0) onFinish.Invoke();
                }
            }
        }
        else if (MovesLeft <= 0 && GameHandler.ShowVisual())
        {
            onFinish.Invoke();
        }
        else if (!GameHandler.ShowVisual())
        {
            onFinish.Invoke();
        }
    }

    public void AddScore(int scoreToAdd, Vector3 position, bool world)
    {
        Score += scoreToAdd;
        GameGui.instance.OnScoreChange(Score);

        if (GameHandler.ShowVisual())
        {
            BallsAnimations.instance.CreateAddScoreText(position, scoreToAdd, world);
        }
    }
}
}
