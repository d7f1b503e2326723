/*
 * Builds a block's 2D polygon collider from its neighbours. A square corner stays sharp when any
 * of the three blocks around it is present and active; otherwise it is replaced by a rounded arc.
 * SetUp stores the eight grid neighbours once and builds the shape, and SetCollider then reruns on
 * every board change, so a neighbour being deactivated rounds the corner it touched. Triangle
 * types keep their two fixed corners and round only the right-angle corner, and Block2 and
 * Block2Spin keep their existing collider. Shapes are built in a square of half-size 1 and then
 * scaled by maxSize.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BrickShooter
{
    public class BlockCollider : MonoBehaviour
    {
        public PolygonCollider2D Polycol;
        /// <summary>
        /// Half-width of the collider in local units; the unit-square points are multiplied by it.
        /// </summary>
        public float maxSize = 1.28f;
        /// <summary>
        /// Radius of a rounded corner as a fraction of the half-size.
        /// </summary>
        public float circleMultiply = 0.3f;

        Block.BlockType type;

        Block up;
        Block upRight;
        Block right;
        Block downRight;
        Block down;
        Block downLeft;
        Block left;
        Block upLeft;

        void OnEnable()
        {
            Board.instance.OnBoardChange += SetCollider;
        }
        void OnDisable()
        {
            Board.instance.OnBoardChange -= SetCollider;
        }

        public void SetUp(int x, int y, Block.BlockType type)
        {
            this.type = type;

            // Neighbour references are captured only here, so the shape follows their active state
            // but not any later change in which block occupies a cell.
            up = Board.instance.GetBlock(x, y + 1);
            upRight = Board.instance.GetBlock(x + 1, y + 1);
            right = Board.instance.GetBlock(x + 1, y);
            downRight = Board.instance.GetBlock(x + 1, y - 1);
            down = Board.instance.GetBlock(x, y - 1);
            downLeft = Board.instance.GetBlock(x - 1, y - 1);
            left = Board.instance.GetBlock(x - 1, y);
            upLeft = Board.instance.GetBlock(x - 1, y + 1);

            SetCollider();
        }

        public void SetCollider()
        {
            if (type == Block.BlockType.Block2 || type == Block.BlockType.Block2Spin)
                return;

            if (type == Block.BlockType.Triangle1)
            {
                SetColliderTriangleOne();
                return;
            }


            if (type == Block.BlockType.Triangle2)
            {
                SetColliderTriangleTwo();
                return;
            }

            if (type == Block.BlockType.Triangle3)
            {
                SetColliderTriangleThree();
                return;
            }

            if (type == Block.BlockType.Triangle4)
            {
                SetColliderTriangleFour();
                return;
            }
            List<Vector2> points = new List<Vector2>();
            bool bottomLeft, topRight, bottomRight, topLeft;
            // A corner is sharp if either block on the sides it touches, or the diagonal block, is
            // present.
            topLeft = isBlockValid(this.left) || isBlockValid(this.up) || isBlockValid(upLeft);

            topRight = isBlockValid(this.right) || isBlockValid(this.up) || isBlockValid(upRight);

            bottomRight = isBlockValid(this.right) || isBlockValid(this.down) || isBlockValid(downRight);

            bottomLeft = isBlockValid(this.left) || isBlockValid(this.down) || isBlockValid(downLeft);

            // Corners are added clockwise starting at top-left, and each arc also runs clockwise,
            // so the polygon keeps one winding.
            if (topLeft)
                points.Add(new Vector2(-1, 1));
            else
                CreatePoints(new Vector2(-1, 1), 180, circleMultiply, points);

            if (topRight)
                points.Add(new Vector2(1, 1));
            else
                CreatePoints(new Vector2(1, 1), 90, circleMultiply, points);

            if (bottomRight)
                points.Add(new Vector2(1, -1));
            else
                CreatePoints(new Vector2(1, -1), 0, circleMultiply, points);

            if (bottomLeft)
                points.Add(new Vector2(-1, -1));
            else
                CreatePoints(new Vector2(-1, -1), 270, circleMultiply, points);

            // Converts the unit-square shape to the collider's real size.
            for (int i = 0; i < points.Count; i++)
                points[i] = points[i] * maxSize;

            Polycol.points = points.ToArray();
        }
        public void SetColliderTriangleOne()
        {
            // This method is public, so it repeats the Block2 guard that SetCollider has.
            if (type == Block.BlockType.Block2 || type == Block.BlockType.Block2Spin)
                return;

            // Triangle with its right angle at top-left; only that corner can be rounded.
            List<Vector2> points = new List<Vector2>();
            bool topLeft;
            topLeft = isBlockValid(this.left) || isBlockValid(this.up) || isBlockValid(upLeft);

            if (topLeft)
                points.Add(new Vector2(-1, 1));
            else
                CreatePoints(new Vector2(-1, 1), 180, circleMultiply, points);

            points.Add(new Vector2(1, 1));

            points.Add(new Vector2(-1, -1));

            for (int i = 0; i < points.Count; i++)
                points[i] = points[i] * maxSize;

            Polycol.points = points.ToArray();
        }
        public void SetColliderTriangleTwo()
        {
            if (type == Block.BlockType.Block2 || type == Block.BlockType.Block2Spin)
                return;

            // Triangle with its right angle at bottom-right; only that corner can be rounded.
            List<Vector2> points = new List<Vector2>();
            bool bottomRight;

            bottomRight = isBlockValid(this.right) || isBlockValid(down) || isBlockValid(downRight);

            points.Add(new Vector2(1, 1));
            if (bottomRight)
                points.Add(new Vector2(1, -1));
            else
                CreatePoints(new Vector2(1, -1), 0, circleMultiply, points);

            points.Add(new Vector2(-1, -1));

            for (int i = 0; i < points.Count; i++)
                points[i] = points[i] * maxSize;

            Polycol.points = points.ToArray();
        }
        public void SetColliderTriangleThree()
        {
            if (type == Block.BlockType.Block2 || type == Block.BlockType.Block2Spin)
                return;

            // Triangle with its right angle at bottom-left; only that corner can be rounded.
            List<Vector2> points = new List<Vector2>();
            bool bottomLeft;

            bottomLeft = isBlockValid(this.left) || isBlockValid(down) || isBlockValid(downLeft);

            points.Add(new Vector2(-1, 1));

            points.Add(new Vector2(1, -1));

            if (bottomLeft)
                points.Add(new Vector2(-1, -1));
            else
                CreatePoints(new Vector2(-1, -1), 270, circleMultiply, points);

            for (int i = 0; i < points.Count; i++)
                points[i] = points[i] * maxSize;

            Polycol.points = points.ToArray();
        }
        public void SetColliderTriangleFour()
        {
            if (type == Block.BlockType.Block2 || type == Block.BlockType.Block2Spin)
                return;

            // Triangle with its right angle at top-right; only that corner can be rounded.
            List<Vector2> points = new List<Vector2>();
            bool topRight;

            topRight = isBlockValid(this.right) || isBlockValid(up) || isBlockValid(upRight);

            points.Add(new Vector2(-1, 1));
            if (topRight)
                points.Add(new Vector2(1, 1));
            else
                CreatePoints(new Vector2(1, 1), 90, circleMultiply, points);

            points.Add(new Vector2(1, -1));

            for (int i = 0; i < points.Count; i++)
                points[i] = points[i] * maxSize;

            Polycol.points = points.ToArray();
        }

        /// <summary>
        /// Appends 10 points on a quarter circle of radius multiply. The circle is centred on the
        /// corner pulled inward to (1 - multiply) of its position, and the points sweep 90 degrees
        /// clockwise from startAngle. For example, corner (1,1) at 90 degrees with 0.3 has centre
        /// (0.7,0.7), a first point at (0.7,1.0) and a last point at (1.0,0.7), so the arc meets
        /// both square edges.
        /// </summary>
        void CreatePoints(Vector2 point, float startAngle, float multiply, List<Vector2> pointsArray)
        {
            int points = 10;
            float cellSize = 1;
            float distans = cellSize * (1 - multiply);
            point = point * distans;
            startAngle = startAngle / 180 * Mathf.PI;
            float arc = Mathf.PI / 2 * -1;
            // Ten points leave nine gaps, so each step is -10 degrees.
            float angleBetweenPoints = arc / (points - 1);
            float x, y;
            for (int i = 0; i < points; i++)
            {
                float angle = startAngle + angleBetweenPoints * i;

                x = cellSize * Mathf.Cos(angle);
                y = cellSize * Mathf.Sin(angle);
                Vector2 p = new Vector2(x, y) * multiply + new Vector2(point.x, point.y);
                pointsArray.Add(p);
            }
        }

        /// <summary>
        /// A neighbour counts only if it exists, is active in the hierarchy and is not of type Non;
        /// DestroyBlock deactivates blocks, so destroyed ones stop counting.
        /// </summary>
        bool isBlockValid(Block block)
        {
            return block != null && block.gameObject.activeInHierarchy && block.type != Block.BlockType.Non;
        }
    }
}
