using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The builder's cells in the game's layout, as GameGrid reads g[x][row] back: rows 1 to 50
    /// from the top, ten cells a row, odd rows half a cell to the left and without x = 0. Both
    /// builders, BubbleShooter's and BrickBreaker's, select on it.
    /// </summary>
    public class LevelBuilderGrid : MonoBehaviour
    {
        public static LevelBuilderGrid instance;

        public List<BrickBreaker.LevelBuilderBrickCell> AllCells = new List<BrickBreaker.LevelBuilderBrickCell>();
        public RectTransform CellsParent;
        public GameObject prefab;

        void Awake()
        {
            instance = this;
            Vector2 size = CellsParent.sizeDelta;
            // Ten cells fill the width; rows are 0.85 cells apart, as in the game.
            float cell = size.x / GameGrid.MaxGameRowsX;
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(cell, cell);

            for (int row = 1; row <= GameGrid.MaxGameRowsY; row++)
            {
                for (int x = row % 2 == 1 ? 1 : 0; x < GameGrid.MaxGameRowsX; x++)
                {
                    var cellObject = Instantiate(prefab, CellsParent);
                    cellObject.name = "Cell" + x + "_" + row;
                    var builderCell = cellObject.GetComponent<BrickBreaker.LevelBuilderBrickCell>();
                    builderCell.SetIndexes(x, row);
                    float xPos = (row % 2 == 1 ? 0 : cell * 0.5f) + cell * x - size.x * 0.5f;
                    cellObject.transform.localPosition = new Vector3(xPos, size.y * 0.5f - cell * 0.5f - cell * 0.85f * (row - 1), 0);
                    cellObject.SetActive(true);
                    AllCells.Add(builderCell);
                }
            }
        }
    }
}
