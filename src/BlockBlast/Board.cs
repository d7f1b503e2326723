using System.Collections.Generic;
using UnityEngine;

namespace BlockBlast
{
    /// <summary>
    /// The 9 by 9 grid of tiles on the square BoardParent, made from TileDatas.
    /// </summary>
    public class Board : MonoBehaviour
    {
        public const int MaxBoardCells = 9;

        public static Board instance;

        public RectTransform BoardParent;
        public GameObject TilePrefab;
        public GameObject EmptyImage;

        public List<List<Tile>> BoardTiles = new List<List<Tile>>();

        public List<TileData> TileDatas = new List<TileData>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// BoardTiles is indexed [x][y]. Every tile gets its data before any runs Init, which looks
        /// at the others.
        /// </summary>
        public void Create()
        {
            for (int x = 0; x < MaxBoardCells; x++)
            {
                BoardTiles.Add(new List<Tile>());
                for (int y = 0; y < MaxBoardCells; y++)
                {
                    Tile tile = Instantiate(TilePrefab).GetComponent<Tile>();
                    tile.Create(GetTileData(x, y));
                    BoardTiles[x].Add(tile);
                }
            }
            for (int x = 0; x < MaxBoardCells; x++)
            {
                for (int y = 0; y < MaxBoardCells; y++)
                {
                    BoardTiles[x][y].Init();
                }
            }
        }

        /// <summary>
        /// A cell missing from the level is not part of the board.
        /// </summary>
        TileData GetTileData(int x, int y)
        {
            for (int i = 0; i < TileDatas.Count; i++)
            {
                if (TileDatas[i].X == x && TileDatas[i].Y == y)
                    return TileDatas[i];
            }

            TileData td = new TileData();
            td.X = x;
            td.Y = y;
            return td;
        }

        public float GetTileSize()
        {
            return BoardParent.sizeDelta.x / MaxBoardCells;
        }

        public float GetWorldTileSize()
        {
            Vector3[] buffer = new Vector3[4];
            BoardParent.GetWorldCorners(buffer);

            return (buffer[2].x - buffer[0].x) / MaxBoardCells;
        }

        /// <summary>
        /// Returns null outside the grid, and for tiles that are not part of the board when
        /// ignoreDisable is true.
        /// </summary>
        public static Tile GetTile(int x, int y, bool ignoreDisable = false)
        {
            if (x < 0 || x >= MaxBoardCells || y < 0 || y >= MaxBoardCells)
                return null;

            if (ignoreDisable && !instance.BoardTiles[x][y].IsExist())
                return null;

            return instance.BoardTiles[x][y];
        }

        /// <summary>
        /// The tiles of columns x-offset to x+offset, clipped to the board.
        /// </summary>
        public List<Tile> GetRowX(int x, int offset)
        {
            List<Tile> list = new List<Tile>();
            for (int i = x - offset; i <= x + offset; i++)
            {
                if (i >= 0 && i < BoardTiles.Count)
                    list.AddRange(BoardTiles[i]);
            }
            return list;
        }

        /// <summary>
        /// The tiles of rows y-offset to y+offset, clipped to the board.
        /// </summary>
        public List<Tile> GetRowY(int y, int offset)
        {
            List<Tile> list = new List<Tile>();
            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int i = y - offset; i <= y + offset; i++)
                {
                    if (i >= 0 && i < BoardTiles[x].Count)
                        list.Add(BoardTiles[x][i]);
                }
            }
            return list;
        }
    }
}
