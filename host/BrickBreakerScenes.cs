// BrickBreaker's scenes.
using BrickBreaker;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A wall of bricks under the top edge, a ball flying up and the paddle at the bottom.</summary>
    public static void BrickBreakerGame()
    {
        MainCamera(10);
        // BricksHandler wakes first: the ball and the paddle read its sizes.
        var handler = Add<BricksHandler>("BricksHandler");
        Go("LeftEdge", null, -5.5f, 0);
        Go("RightEdge", null, 5.5f, 0);
        Go("TopEdge", null, 0, 9);
        foreach (var (name, x, y, w, h) in new[] { ("LeftWall", -6f, 0f, 1f, 20f), ("RightWall", 6f, 0f, 1f, 20f), ("TopWall", 0f, 9.5f, 13f, 1f) })
            SpriteObject(name, null, x, y, w, h).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);

        var brick = SpriteObject("Brick", null);
        brick.tag = "Brick";
        brick.gameObject.AddComponent<BoxCollider2D>();
        brick.gameObject.AddComponent<Brick>();
        brick.gameObject.SetActive(false);
        handler.BrickPrefab = brick.gameObject;

        var paddle = SpriteObject("Paddle", null, 0, -8);
        paddle.transform.localScale = new Vector3(1, 0.3f, 1);
        paddle.tag = "Paddle";
        paddle.gameObject.AddComponent<BoxCollider2D>();
        var p = paddle.gameObject.AddComponent<Paddle>();
        p.Speed = 15;
        p.a = -1; // no resize pending: Start's size 1 (three bricks) stays

        var ball = SpriteObject("Ball", null, 0, -7);
        ball.transform.localEulerAngles = new Vector3(0, 0, 30);
        ball.gameObject.layer = 8;
        ball.gameObject.AddComponent<CircleCollider2D>();
        ball.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        var b = ball.gameObject.AddComponent<Ball>();
        b.Speed = 8;
        b.mask = ~(1 << 8);
    }
}

public static partial class Scenes
{
    /// <summary>BrickBreaker's builder: the builders' grid of cells, selected by a drag or a click (Shift adds).</summary>
    public static void BrickBreakerBuilder()
    {
        var canvas = BuilderCanvas();
        BuilderGrid(canvas, cell => cell.SelectBrickCell);
        var input = canvas.gameObject.AddComponent<LevelBuilderMouseInputBrick>();
        input.canvas = (RectTransform)canvas;
        input.lines = SelectionLines(canvas);
    }

    static void SelectBrickCell(this LevelBuilderBrickCell cell) => LevelBuilderMouseInputBrick.instance.SelectCell(cell);
}
