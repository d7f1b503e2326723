/*
 * One slot of the hex grid, holding its position relative to BallsParent, the ball it contains and
 * its pathfinding node. SetPositionInGrid finds up to six neighbour cells, and SetSearchNode,
 * called afterwards, turns them into node links. The hit, fall and destroy methods empty the slot
 * and deactivate its node once the ball leaves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BubbleShooter
{
public class GridBallCell
{
    public A_pathfinding.Node BallSearchNode;
    public Vector3 LocalPositionInParent;
    public int indexX;
    public int indexY;
    public Ball ContainedBall;
    public List<GridBallCell> Neighbors = new List<GridBallCell>();

    public Vector3 GetWorldPosition()
    {
        return GameGrid.instance.BallsParent.TransformPoint(LocalPositionInParent);
    }
    public void SetPositionInGrid(int x, int y)
    {
        indexX = x;
        indexY = y;

        BallSearchNode = A_pathfinding.Grid.instance.grid[x, y];
        BallSearchNode.worldPosition = GetWorldPosition();
        // Top-row nodes also link to the pathfinding grid's topNode.
        if (y == GameGrid.instance.BallCellsGrid[0].Count - 1)
        {
            BallSearchNode.neighboers.Add(A_pathfinding.Grid.instance.topNode);
        }

        // Odd rows look at columns x-1 and x above and below, and even rows at x and x+1. For x 4
        // on row 3, the upper neighbours are columns 3 and 4 on row 4.
        int xOffset = (y % 2 != 0 ? -1 : 0);
        int StartX = y % 2 != 0 ? 0 : 1;

        //Adding 6 neighbors to the grid

        //LEFT
        if (x > 0)
            Neighbors.Add(GameGrid.instance.BallCellsGrid[x - 1][y]);
        //RIGHT
        if (x < GameGrid.instance.BallCellsGrid.Count - 1)
            Neighbors.Add(GameGrid.instance.BallCellsGrid[x + 1][y]);

        if (x + xOffset >= StartX && x + xOffset < GameGrid.instance.BallCellsGrid.Count && y + 1 < GameGrid.instance.BallCellsGrid[x].Count) //X,UP
            Neighbors.Add(GameGrid.instance.BallCellsGrid[x + xOffset][y + 1]);

        if (x + xOffset + 1 >= StartX && x + xOffset + 1 < GameGrid.instance.BallCellsGrid.Count && y + 1 < GameGrid.instance.BallCellsGrid[x].Count) //X+,UP
            Neighbors.Add(GameGrid.instance.BallCellsGrid[x + xOffset + 1][y + 1]);

        if (x + xOffset >= StartX && x + xOffset < GameGrid.instance.BallCellsGrid.Count && y - 1 >= 0) //X,Down
            Neighbors.Add(GameGrid.instance.BallCellsGrid[x + xOffset][y - 1]);

        if (x + xOffset + 1 >= StartX && x + xOffset + 1 < GameGrid.instance.BallCellsGrid.Count && y - 1 >= 0) //X+,Down
            Neighbors.Add(GameGrid.instance.BallCellsGrid[x + xOffset + 1][y - 1]);
    }
    public void SetSearchNode()
    {
        // Null entries, the missing column 0 of odd rows, are skipped.
        for (int i = 0; i < Neighbors.Count; i++)
        {
            if (Neighbors[i] == null)
                continue;
            BallSearchNode.neighboers.Add(Neighbors[i].BallSearchNode);
        }
    }
    public void ForceDestroy()
    {
        ContainedBall.ForceDestroy();
        BallSearchNode.isActive = false;
        ContainedBall = null;
    }
    /// <summary>
    /// The slot is emptied only when the ball's OnHit reports a score; otherwise the ball stays.
    /// </summary>
    public void OnBallHit(Ball ballHitter, out bool addScore)
    {
        bool AddScore = false;
        ContainedBall.OnHit(ballHitter, out AddScore);
        if (AddScore)
        {
            BallSearchNode.isActive = false;
            ContainedBall = null;
        }
        addScore = AddScore;

    }
    public void OnBallFall()
    {
        ContainedBall.OnFall();
        BallSearchNode.isActive = false;
        ContainedBall = null;
    }
}

}
