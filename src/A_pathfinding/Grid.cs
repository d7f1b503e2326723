using UnityEngine;

namespace A_pathfinding
{
    /// <summary>
    /// The search graph of the ball grid: a node per slot and one shared topNode that the top row
    /// links to, so a search can tell a group that still hangs from the ceiling.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        public static Grid instance;
        public Node[,] grid;
        public Node topNode;
        public float nodeRadius;
        public int extraRows;

        void Awake()
        {
            instance = this;
        }

        public void CreateGrid(int sizeX, int sizeY, float nodeRadius, int extraRows)
        {
            this.nodeRadius = nodeRadius;
            this.extraRows = extraRows;
            grid = new Node[sizeX, sizeY];
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    grid[x, y] = new Node { gridX = x, gridY = y };
                }
            }
            topNode = new Node { isActive = true, gridY = sizeY };
        }
    }
}
