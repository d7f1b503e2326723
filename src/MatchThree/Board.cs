/*
 * Builds and holds the play grid as columns of tiles and answers spatial queries about it. Create
 * must run after Awake has set the static instance, after TileDatas is filled, and once the
 * LevelObjectives and GameHandler instances exist, since each cell takes a matching TileData or a
 * default existing one. The build puts objective pieces on the last normal tile of spread-out
 * columns, initialises every tile, then scales and shifts BoardParent so the used tile area fits
 * the canvas between the top and bottom bars. The static GetTile and the query methods read
 * BoardTiles, indexed [x][y], through that instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MatchThree
{
    using MatchThree.Builder;

    public class Board : MonoBehaviour
    {
        /// <summary>
        /// Column count used by the build loops, the bounds checks and the tile size maths.
        /// </summary>
        public const int MaxBoardCells = 9;
        public const int MaxBoardCellsX = 9;//9
        public const int MaxBoardCellsY = 12;//12

        /// <summary>
        /// GetTile reads through this, so calls must come after a Board has run Awake.
        /// </summary>
        public static Board instance;

        public RectTransform BoardParent;
        public GameObject TilePrefab;
        public GameObject EmptyImage;

        /// <summary>
        /// Indexed [x][y]: one inner list per column, each holding MaxBoardCellsY tiles in y order,
        /// filled by CreateBoard; a second Create would append further columns.
        /// </summary>
        public List<List<Tile>> BoardTiles = new List<List<Tile>>();

        /// <summary>
        /// Per-cell overrides found by X and Y in GetTileData; cells without an entry get a
        /// default.
        /// </summary>
        public List<TileData> TileDatas = new List<TileData>();

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            CreateBoard();
        }
        void CreateBoard()
        {
            // Builds 9 columns of 12 tiles; each tile is instantiated from TilePrefab and given
            // its data before any tile is initialised.
            for (int x = 0; x < MaxBoardCells; x++)
            {
                BoardTiles.Add(new List<Tile>());
                for (int y = 0; y < MaxBoardCellsY; y++)
                {
                    TileData tileData = GetTileData(x, y);
                    Tile tile = Instantiate(TilePrefab).GetComponent<Tile>();
                    tile.Create(tileData);

                    BoardTiles[x].Add(tile);
                }
            }

            // Objective pieces go only on the first normal tile met scanning each column from the
            // top index down, so each column gives at most one candidate.
            var listObjectives = LevelObjectives.instance.GetObjectivesKeys();
            if (listObjectives.Count > 0)
            {
                List<Tile> highestTilesOnBoard = new List<Tile>();
                for (int x = 0; x < MaxBoardCells; x++)
                {
                    Tile highestTile = null;
                    for (int y = MaxBoardCellsY - 1; y >= 0; y--)
                    {
                        if (BoardTiles[x][y].tileData.MainPlayObject == PlayObject.PlayObjectType.Normal)
                        {
                            highestTile = BoardTiles[x][y];
                            break;
                        }
                    }
                    if (highestTile != null)
                        highestTilesOnBoard.Add(highestTile);
                }
                if (highestTilesOnBoard.Count > 0)
                {
                    // Spreads the objectives evenly: step is candidates per objective and
                    // firstIndex sits near the middle of the first block. With 9 candidates and 3
                    // objectives, step is 3, firstIndex is 3 - 1 - 1 = 1, and tiles 1, 4 and 7 are
                    // picked. With more objectives than candidates step is 0, firstIndex is -1,
                    // and the range check skips the loop, so the index never advances by zero.
                    int step = highestTilesOnBoard.Count / listObjectives.Count;
                    int countObjectives = 0;
                    int firstIndex = step - 1 - (int)(step * 0.5f);
                    if (highestTilesOnBoard.Count > firstIndex && firstIndex >= 0)
                    {
                        for (int i = firstIndex; i < highestTilesOnBoard.Count; i += step)
                        {
                            // Each picked tile gets the MainType of the first objective key, and
                            // the loop stops once as many tiles as keys have been set.
                            highestTilesOnBoard[i].tileData.MainPlayObject = listObjectives[0].MainType;
                            countObjectives++;
                            if (countObjectives >= listObjectives.Count)
                                break;
                        }
                    }
                }
            }

            // Bounding box of existing tiles in grid indices; minCell starts at 100, above any
            // index, so the first existing tile sets it. Init runs on every tile before IsExist is
            // asked.
            Vector2 maxCell = new Vector2(0, 0);
            Vector2 minCell = new Vector2(100, 100);
            for (int x = 0; x < MaxBoardCells; x++)
            {
                for (int y = 0; y < MaxBoardCellsY; y++)
                {
                    Tile tile = BoardTiles[x][y];
                    tile.Init();
                    if (tile.IsExist())
                    {
                        maxCell.x = Mathf.Max(maxCell.x, tile.GetX());
                        maxCell.y = Mathf.Max(maxCell.y, tile.GetY());
                        minCell.x = Mathf.Min(minCell.x, tile.GetX());
                        minCell.y = Mathf.Min(minCell.y, tile.GetY());
                    }
                }
            }
            // With every cell existing this is (8, 11), one less than the cell counts, because it
            // spans cell indices rather than cells.
            Vector2 tilesAreaSize = maxCell - minCell;

            var windowSize = ((RectTransform)BoardParent.GetComponentInParent<Canvas>().transform).sizeDelta;
            Vector2 sizeBottomBar = GameObject.Find("BottomPanel").GetComponent<RectTransform>().sizeDelta;
            Vector2 sizeTopBar = GameHandler.instance.TopBar.GetComponent<RectTransform>().sizeDelta;
            // The target area is 97% of the canvas width and of the height left between the bottom
            // panel and the top bar.
            var boundSize = new Vector2(windowSize.x * 0.97f, (windowSize.y - sizeBottomBar.y - sizeTopBar.y) * 0.97f);

            float sizeRatioX = boundSize.x / tilesAreaSize.x;
            float sizeRatioY = boundSize.y / tilesAreaSize.y;

            // The smaller ratio keeps both axes inside the target; sideSize then turns it into a
            // scale relative to BoardParent's own size.
            float maxRatio = Mathf.Min(sizeRatioX, sizeRatioY);

            float widthRatio = maxRatio * tilesAreaSize.x / BoardParent.sizeDelta.x;
            float heightRatio = maxRatio * tilesAreaSize.y / BoardParent.sizeDelta.y;
            float sideSize = Mathf.Min(widthRatio, heightRatio);

            BoardParent.localScale = new Vector3(sideSize, sideSize, 1);

            // Extra zoom for boards smaller than the full grid: the full (8, 11) area gives 1,
            // while an area of (4, 5) gives min(2, 2.2) = 2, doubling the scale.
            float scale = Mathf.Min(8 / tilesAreaSize.x, 11 / tilesAreaSize.y);
            BoardParent.localScale *= scale;

            // Shifts the board by half the bar height difference, toward the shorter bar. A bottom
            // bar of 200 and a top bar of 120 give 40 upward.
            float dif = (sizeBottomBar.y - sizeTopBar.y) * 0.5f;
            BoardParent.localPosition = new Vector3(0, dif, 0);

        }

        /// <summary>
        /// Linear search by position where the first match wins; a miss returns a fresh TileData
        /// marked as existing, which is not stored in TileDatas.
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
            td.Exist = true;

            return td;
        }

        public float GetTileSize()
        {
            // Width of one column in BoardParent's local units, ignoring its scale.
            return BoardParent.sizeDelta.x / MaxBoardCells;
        }

        public float GetWorldTileSize()
        {
            Vector3[] buffer = new Vector3[4];
            BoardParent.GetWorldCorners(buffer);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 2
            // and 0 give the world width with scale included.
            return (buffer[2].x - buffer[0].x) / MaxBoardCells;
        }

        /// <summary>
        /// Out-of-range coordinates give null. Passing ignoreDisable as true also returns null for
        /// tiles whose IsExist is false; by default such tiles are returned.
        /// </summary>
        public static Tile GetTile(int x, int y, bool ignoreDisable = false)
        {
            if (x < 0 || x >= MaxBoardCells || y < 0 || y >= MaxBoardCellsY)
                return null;

            if (ignoreDisable)
            {
                if (!instance.BoardTiles[x][y].IsExist())
                    return null;
            }

            return instance.BoardTiles[x][y];
        }

        /// <summary>
        /// Collects whole columns x - offset to x + offset, skipping those off the board; offset 0
        /// gives one column, and x = 0 with offset 1 gives columns 0 and 1 only.
        /// </summary>
        public List<Tile> GetRowX(int x, int offset)
        {
            List<Tile> list = new List<Tile>();
            for (int dx = -offset; dx <= offset; dx++)
            {
                if (BoardTiles.Count <= x + dx)
                    continue;
                if (0 > (x + dx))
                    continue;
                for (int y = 0; y < BoardTiles[x + dx].Count; y++)
                    list.Add(BoardTiles[x + dx][y]);
            }
            return list;
        }

        /// <summary>
        /// Collects rows y - offset to y + offset across every column, ordered column by column;
        /// rows beyond the first column's length are skipped.
        /// </summary>
        public List<Tile> GetRowY(int y, int offset)
        {
            List<Tile> list = new List<Tile>();
            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int dy = -offset; dy <= offset; dy++)
                {
                    if (BoardTiles[0].Count <= (y + dy))
                        continue;
                    if (0 > (y + dy))
                        continue;
                    list.Add(BoardTiles[x][y + dy]);
                }
            }
            return list;
        }

        /// <summary>
        /// Square of side 2 * distance + 1 around center, the center and non-existing tiles
        /// included; cells off the board are dropped, so distance 1 at a corner gives 4 tiles.
        /// </summary>
        public List<Tile> GetAroundTiles(Tile center, int distance)
        {
            List<Tile> aroundTile = new List<Tile>();
            for (int x = -distance; x <= distance; x++)
            {
                for (int y = -distance; y <= distance; y++)
                {
                    int nX = center.GetX() + x;
                    int nY = center.GetY() + y;
                    var t = GetTile(nX, nY);
                    if (t != null)
                        aroundTile.Add(t);
                }
            }
            return aroundTile;
        }

        /// <summary>
        /// Only tiles whose main object is Normal with this SubType; tiles with no main object are
        /// skipped.
        /// </summary>
        public List<Tile> GetTilesOfColor(PlayObject.PlayObjectColor color)
        {
            List<Tile> findTiles = new List<Tile>();
            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int y = 0; y < BoardTiles[x].Count; y++)
                {
                    PlayObject mainObject = BoardTiles[x][y].GetMainObject();
                    if (mainObject == null)
                        continue;
                    if (mainObject.MainType == PlayObject.PlayObjectType.Normal && mainObject.SubType == color)
                    {
                        findTiles.Add(BoardTiles[x][y]);
                    }
                }
            }
            return findTiles;
        }

        /// <summary>
        /// Every tile whose main object is Normal, whatever its color.
        /// </summary>
        public List<Tile> GetTilesAllColors()
        {
            List<Tile> findTiles = new List<Tile>();
            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int y = 0; y < BoardTiles[x].Count; y++)
                {
                    PlayObject mainObject = BoardTiles[x][y].GetMainObject();
                    if (mainObject == null)
                        continue;
                    if (mainObject.MainType == PlayObject.PlayObjectType.Normal)
                    {
                        findTiles.Add(BoardTiles[x][y]);
                    }
                }
            }
            return findTiles;
        }

        /// <summary>
        /// Every tile whose main object reports IsBoost, whatever its type.
        /// </summary>
        public List<Tile> GetTilesAllBoosts()
        {
            List<Tile> findTiles = new List<Tile>();
            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int y = 0; y < BoardTiles[x].Count; y++)
                {
                    PlayObject mainObject = BoardTiles[x][y].GetMainObject();
                    if (mainObject == null)
                        continue;
                    if (mainObject.IsBoost())
                    {
                        findTiles.Add(BoardTiles[x][y]);
                    }
                }
            }
            return findTiles;
        }
    }
}
