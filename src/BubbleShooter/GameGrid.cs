/*
 * Builds the hexagonal ball grid for a level and keeps cached lowest and highest balls. Create
 * sizes the play area from the canvas and makes a pathfinding grid of the same shape. It then
 * fills BallCellsGrid column by column, placing balls at random or from the current level's JSON
 * data, and registers scorable ones with GameEvents. Two later passes link each cell to its
 * neighbours and copy those links into the search nodes. OnNewBall keeps the cache current and has
 * GridMovement recalculate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BubbleShooter
{
public class GameGrid : MonoBehaviour
{
    public const int MaxGameRowsX = 10;
    public const int MaxGameRowsY = 50;
    /// <summary>
    /// Create makes 50 + 100 rows; rows with indexY below ExtraYRows get cells but never balls.
    /// </summary>
    public const int ExtraYRows = 100;
    public static GameGrid instance;
    public Transform BallsParent;
    public Transform TopBar;
    public Transform LeftCollider;
    public Transform RightCollider;
    public float BallRadius;
    public Vector2 WorldSize;
    /// <summary>
    /// Caches refreshed by GetLowsetBall and GetHighestBall and updated by OnNewBall.
    /// </summary>
    Ball mLowestBall;
    Ball mHighestBall;
    /// <summary>
    /// Indexed [x][y]; entries are null at column 0 of odd rows.
    /// </summary>
    [HideInInspector]
    public List<List<GridBallCell>> BallCellsGrid = new List<List<GridBallCell>>();
    public Dictionary<int, int> ColorsCount = new Dictionary<int, int>();
    public Dictionary<int, int> ColorsCountPermenent = new Dictionary<int, int>();

    int StartIndex;
    int EndIndex;
    void Awake()
    {
        instance = this;
    }
    #region Grid
    public void Create()
    {
        int RowsCount = MaxGameRowsX;
        int ColumnsCount = MaxGameRowsY + ExtraYRows;
        CreateGrid(RowsCount, ColumnsCount);
    }
    void CreateGrid(int sizeX, int sizeY)
    {
        int NumColorsToPick = 3;
        StartIndex = 1;
        // Random colours fall in 1 to 3, since integer Random.Range excludes EndIndex.
        EndIndex = StartIndex + NumColorsToPick;

        SetGameSize(sizeX, sizeY);
        A_pathfinding.Grid.instance.CreateGrid(sizeX, sizeY, BallRadius / 2, ExtraYRows);

        for (int indexX = 0; indexX < sizeX; indexX++)
        {
            BallCellsGrid.Add(new List<GridBallCell>());

            for (int indexY = 0; indexY < sizeY; indexY++)
            {
                BallCellsGrid[indexX].Add(null);

                // Odd rows have no cell in column 0; the loops below skip these nulls.
                if (indexY % 2 == 1 && indexX == 0) 
                    continue;

                GridBallCell GridCell = new GridBallCell();
                GridCell.indexX = indexX;
                GridCell.indexX = indexY;
                GridCell.LocalPositionInParent = BallsParent.InverseTransformPoint(GetBallFirstPosition(indexX, indexY));
                GridCell.BallSearchNode = A_pathfinding.Grid.instance.grid[indexX, indexY];

                BallCellsGrid[indexX][indexY] = GridCell;

                // Rows below ExtraYRows stay empty but still get cells and search nodes.
                if (indexY < ExtraYRows)
                    continue;

                int MainType = 0;
                int SubType = 0;

                if (GameHandler.CurrentJsonObject == null)
                {
                    MainType = Random.Range(StartIndex, EndIndex);
                    // With random fill, only rows 145 to 149, the top five, receive balls.
                    if (indexY < 145)
                    {
                        MainType = 0;
                    }
                }
                else
                {
                    // Flips the row index: indexY 149 reads row "1" and indexY 100 reads row "50",
                    // so the data counts rows downward from the top.
                    int ActuallY = MaxGameRowsY - (indexY - ExtraYRows);
                    string Line = GameHandler.CurrentJsonObject["g"][indexX.ToString()][ActuallY.ToString()];
                    bool isSetUp = !string.IsNullOrEmpty(Line);
                    // A cell is "main-sub"; an empty or missing string leaves the cell empty.
                    MainType = !isSetUp ? 0 : int.Parse(Line.Split('-')[0]);
                    SubType = !isSetUp ? 0 : int.Parse(Line.Split('-')[1]);
                }

                // A main type of 0 means an empty cell.
                if (MainType == 0)
                    continue;

                GameObject newBall = ReferanceHandler.Get(ReferanceHandler.instance.BallPrefab);
                newBall.transform.SetParent(BallsParent);

                Ball NewBall = newBall.GetComponent<Ball>();
                GridCell.ContainedBall = NewBall;
                NewBall.GridCell = GridCell;
                NewBall.IsCreatedOnStart = true;
                NewBall.SetTypes(MainType, SubType, false);
                newBall.transform.position = GridCell.GetWorldPosition();
                GridCell.BallSearchNode.isActive = true;
                // Blocks and spikes stay out of GameEvents' list, so they never stop the level
                // from being won.
                if (NewBall.type != Ball.BallType.Block && NewBall.type != Ball.BallType.Spike)
                    GameEvents.instance.OnLevelGeneratedBall(NewBall);

                float XSize = newBall.GetComponent<SpriteRenderer>().bounds.size.x;

                // Scales the sprite so its width equals one column, BallRadius.
                newBall.transform.localScale = newBall.transform.localScale * (GameGrid.instance.BallRadius / XSize);

                newBall.SetActive(true);
            }
        }
        // Uses row index sizeY, one past the last row, so the top bar sits one row spacing above
        // the top row.
        TopBar.position = new Vector3(0, GetBallFirstPosition(sizeX, sizeY).y, 0);
        TopBar.SetParent(BallsParent);

        //Set index grid for faster search
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (BallCellsGrid[x][y] == null)
                    continue;

                BallCellsGrid[x][y].SetPositionInGrid(x, y);
            }
        }
        //Set index grid for faster search
        for (int x = 0; x < sizeX; x++)
        {
            // Runs after every cell has built its neighbour list, turning each list into
            // search-node links; null neighbours are skipped.
            for (int y = 0; y < sizeY; y++)
            {
                if (BallCellsGrid[x][y] == null)
                    continue;

                BallCellsGrid[x][y].SetSearchNode();
            }
        }
    }
    void SetGameSize(int sizeX, int sizeY)
    {
        Vector3[] corners = new Vector3[4];
        RectTransform AreaRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        AreaRect.GetWorldCorners(corners);

        // Canvases wider than 3:4 pull both edges toward x 0. A 1920 by 1080 canvas has ratio
        // 1.78, so each edge x is multiplied by about 0.42, and those edges become the wall
        // colliders.
        float Ratio = AreaRect.sizeDelta.x / AreaRect.sizeDelta.y;
        float MaxRatio = 0.75f;
        if (Ratio > MaxRatio)
        {
            float ReduceRatio = MaxRatio / Ratio;
            corners[0].x *= ReduceRatio;
            corners[2].x *= ReduceRatio;

        }
        LeftCollider.position = new Vector3(corners[0].x, LeftCollider.position.y, LeftCollider.position.z);
        RightCollider.position = new Vector3(corners[2].x, RightCollider.position.y, RightCollider.position.z);

        // BallRadius is one column width: a 10 unit span over 10 columns gives 1, and rows lie
        // 0.85 of that apart.
        BallRadius = Mathf.Abs(corners[0].x - corners[2].x) / sizeX;
        WorldSize = new Vector2(BallRadius * sizeX, BallRadius * 0.85f * sizeY);
    }
    Vector3 GetBallFirstPosition(float x, float y)
    {
        // Even rows shift right by half a column, giving the offset hex layout; the grid is
        // centred on x 0.
        float XPos = (y % 2 != 0 ? 0 : BallRadius * 0.5f) + BallRadius * x - WorldSize.x * 0.5f;
        // Row 0 sits five BallRadius above the shooting ball, and each higher row sits 0.85
        // BallRadius above the last.
        float YPos = PlayerHandler.instance.ShootingBallPos.position.y + GetDistanceShootingBall() + BallRadius * 0.85f * y;

        return new Vector3(XPos, YPos, 0);
    }
    float GetDistanceShootingBall()
    {
        return 5 * BallRadius;
    }
    #endregion

    public Ball GetLowsetBall()
    {
        bool calc = false;
        // The cached ball is rescanned only when it is gone or no longer usable.
        if (mLowestBall == null)
            calc = true;
        else if (!mLowestBall.IsUseable())
            calc = true;

        if (calc)
        {
            mLowestBall = null;
            // Scans rows from the bottom, so the first ball found is a lowest one; returns null
            // when the grid holds none.
            for (int indexY = 0; indexY < BallCellsGrid[0].Count; indexY++)
            {
                for (int indexX = 0; indexX < BallCellsGrid.Count; indexX++)
                {
                    if (BallCellsGrid[indexX][indexY] == null)
                        continue;
                    if (BallCellsGrid[indexX][indexY].ContainedBall == null)
                        continue;
                    mLowestBall = BallCellsGrid[indexX][indexY].ContainedBall;
                    return mLowestBall;
                }
            }
        }
        return mLowestBall;
    }
    public Ball GetHighestBall()
    {
        bool calc = false;
        if (mHighestBall == null)
            calc = true;
        else if (!mHighestBall.IsUseable())
            calc = true;

        if (calc)
        {
            mHighestBall = null;
            // Mirrors GetLowsetBall, scanning from the top row down.
            for (int indexY = BallCellsGrid[0].Count - 1; indexY >= 0; indexY--)
            {
                for (int indexX = 0; indexX < BallCellsGrid.Count; indexX++)
                {
                    if (BallCellsGrid[indexX][indexY] == null)
                        continue;
                    if (BallCellsGrid[indexX][indexY].ContainedBall == null)
                        continue;
                    mHighestBall = BallCellsGrid[indexX][indexY].ContainedBall;
                    return mHighestBall;
                }
            }
        }

        return mHighestBall;
    }

    public void OnNewBall(Ball ball)
    {
        bool dirtyCheck = false;

        // A null ball or one without a cell clears both caches, so the next lookup rescans.
        if (ball == null)
            dirtyCheck = true;

        if (ball != null && ball.GridCell == null)
            dirtyCheck = true;

        if (dirtyCheck)
        {
            mLowestBall = null;
            mHighestBall = null;
        }
        else
        {
            // A cache left cleared (no ball in the grid since) takes the new ball.
            if (mLowestBall == null || ball.GridCell.indexY < mLowestBall.GridCell.indexY)
                mLowestBall = ball;

            if (mHighestBall == null || ball.GridCell.indexY > mHighestBall.GridCell.indexY)
                mHighestBall = ball;
        }

        GridMovement.instance.CalculateMovementDown();
    }
}
}
