/*
 * Drives the BrickBreaker game scene through Harness and Engine frame stepping and checks three
 * parts of play. A brick breaks when the ball reaches it and the ball turns downward. The paddle
 * follows the mouse and stops at the edge. A ball landing on the paddle's side leaves toward that
 * side. Each test starts the scene fresh before it looks up its objects.
 */
using System.Linq;
using BrickBreaker;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class BrickBreakerTests
{
    [Fact]
    public void BallBreaksTheBrickItReachesAndBouncesBack()
    {
        Harness.Start("BrickBreaker", "BrickBreakerGame");
        var ball = Harness.Find<Ball>("Ball");
        Assert.Equal(165, Engine.Objects.Count(g => g.name == "Brick(Clone)" && g.activeSelf));

        // The loop runs at most 600 frames and stops once any brick clone goes inactive, so a
        // missed hit cannot hang the test.
        for (int i = 0; i < 600 && Engine.Objects.All(g => g.name != "Brick(Clone)" || g.activeSelf); i++) Engine.Frame();

        Assert.Equal(164, Engine.Objects.Count(g => g.name == "Brick(Clone)" && g.activeSelf));
        Assert.True(ball.transform.up.y < 0);
    }

    [Fact]
    public void PaddleFollowsTheMouseAndStopsAtTheEdge()
    {
        Harness.Start("BrickBreaker", "BrickBreakerGame");
        var paddle = Harness.Find<Paddle>("Paddle");

        Harness.Run("down 2 -8", "wait 0.3");
        Assert.InRange(paddle.transform.position.x, 1.9f, 2.1f);

        Harness.Run("move 20 -8", "wait 1");
        Assert.Equal(4f, paddle.transform.position.x, 2); // half the width less half of three bricks
    }

    [Fact]
    public void BallMeetingThePaddlesSideGoesOffToThatSide()
    {
        Harness.Start("BrickBreaker", "BrickBreakerGame");
        var ball = Harness.Find<Ball>("Ball");
        ball.transform.position = new Vector3(1.2f, -6.5f, 0);
        ball.transform.up = Vector3.down;
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.down * ball.Speed;

        // The loop stops as soon as the ball's up axis turns upward, or after 120 frames.
        for (int i = 0; i < 120 && ball.transform.up.y < 0; i++) Engine.Frame();

        Assert.True(ball.transform.up.y > 0);
        Assert.True(ball.transform.up.x > 0.5f);
    }
}
