/*
 * Fills the level-builder grid with a random layout. PlaceRandomObjects resets every cell to Non
 * and regroups AllCellsXY so that its inner index becomes the outer one. It then runs the Create
 * passes in a fixed order. CreateRandomBlocks places plain Block cells row by row. Each later pass
 * first snapshots the cells still of type Block, then turns a few of them into one special type,
 * chosen per band of consecutive rows. So no pass changes a cell that an earlier special pass
 * already took. Graphics are refreshed once after clearing and once after all passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace BrickShooter.Builder
{
    public class RandomLevelGenerater : MonoBehaviour
    {

        /// <summary>
        /// Each Awake overwrites this, so it holds the most recently awakened component.
        /// </summary>
        public static RandomLevelGenerater instance;


        private void Awake()
        {

            instance = this;

        }

        /// <summary>
        /// Regenerates the whole layout; every previous cell type is discarded, because
        /// PlaceRandomObjects starts by resetting each cell to Non.
        /// </summary>
        public void Random()
        {
            PlaceRandomObjects();
        }


        void PlaceRandomObjects()
        {
           
            // LevelBuilderHandler.instance must already be set and its grid built; a null instance
            // throws here before any cell is touched.
            var allCellsXY = LevelBuilderHandler.instance.AllCellsXY;

            var rows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < allCellsXY.Count; y++)
            {
                for (int x = 0; x < allCellsXY[y].Count; x++)
                {
                    var cell = allCellsXY[y][x];

                    // Clearing first matters: CreateRandomBlocks counts non-Non cells in earlier
                    // rows, and the later passes pick only Block cells, so leftovers from a
                    // previous layout would skew both.
                    cell.SetMainType(Block.BlockType.Non);

                    cell.SetGraphics();
                }
            }

            // Transposes the grid: rows[x] gathers allCellsXY[y][x] for each y, so the outer index
            // of rows is the inner index of AllCellsXY. With inner lists of different lengths,
            // rows[x] holds only the y values whose list is longer than x.
            for (int y = 0; y < allCellsXY.Count; y++)
            {
                for (int x = 0; x < allCellsXY[y].Count; x++)
                {

                    // x climbs from 0 one step at a time, so a single Add is enough to make
                    // rows[x] exist.
                    if (rows.Count <= x)
                    {
                        rows.Add(new List<LevelBuilderCell>());
                    }

                    rows[x].Add(allCellsXY[y][x]);

                }
            }


            // Order is significant: CreateRandomBlocks must run first because every other pass
            // selects from cells of type Block. Each pass converts some of those, shrinking what
            // the next pass can choose from. Moving a pass earlier gives it more candidates, and
            // CreateMoveBlocks reads neighbouring Non cells as they stand when it runs.
            CreateRandomBlocks(rows);
            CreateBallsBlocks(rows);
            CreateObjectivesBlocks(rows);
            CreateGiftBlocks(rows);
            CreateMoveBlocks(rows);
            CreateStopBlocks(rows);
            CreateSmallBlocks(rows);
            CreateBombs(rows);
            CreateTriangles(rows);

            // Second redraw, so each cell's graphics match the type set by the passes.
            for (int y = 0; y < allCellsXY.Count; y++)
            {
                for (int x = 0; x < allCellsXY[y].Count; x++)
                {
                    var cell = allCellsXY[y][x];

                    cell.SetGraphics();
                }
            }
          
        }


        /// <summary>
        /// Rows are processed from index 0 upward, so the look-back sees only rows filled earlier
        /// in this same pass. For each row, the count of new blocks depends on how many blocks the
        /// previous two rows hold; that many distinct random cells of the row become Block.
        /// </summary>
        void CreateRandomBlocks(List<List<LevelBuilderCell>> rows)
        {
            for (int iRow = 0; iRow < rows.Count; iRow++)
            {
                // Window for blocks in this row plus the look-back rows; min also serves as the
                // exclusive upper bound of the draw below, so count is at most 6.
                var max = 15;
                var min = 7;

                int count;
                // This counts the two rows before iRow, or the one row before row 1; for row 0
                // the count stays 0.
                int blocksOnTopRows = 0;
                //select count blocks to place into row
                for (int y = Mathf.Max(iRow - 2, 0); y < iRow; y++)
                {
                    for (int xx = 0; xx < rows[y].Count; xx++)
                    {
                        var cellForFindCountBlocks = rows[y][xx];
                        if (cellForFindCountBlocks.MainType != Block.BlockType.Non)
                        {
                            blocksOnTopRows++;
                        }
                    }
                }
                // When nothing is above, the draw is from 2 to 6 and is accepted at once, so such
                // a row still gets at least two blocks if it has two cells.
                var minOnFirstRow = blocksOnTopRows == 0 ? 2 : 0;
                // Otherwise the draw (0 to 6) repeats until count plus blocksOnTopRows lies from 7
                // to 15. For example, with 4 blocks above only 3 to 6 are kept; with 10 above any
                // value from 0 to 5 fits and 6 is rejected.
                do
                {
                    count = UnityEngine.Random.Range(minOnFirstRow, min);
                    if (blocksOnTopRows == 0)
                        break;
                } while (count + blocksOnTopRows > max || count + blocksOnTopRows < min);
                    


                // Drawing from a copy of the row and removing each pick makes every chosen cell
                // distinct; if the row has fewer cells than count, the loop stops when the pool
                // runs out.
                var pool = new List<LevelBuilderCell>();
                
                for (int i = 0; i < rows[iRow].Count; i++)
                {
                    LevelBuilderCell lbCell = rows[iRow][i];
                    pool.Add(lbCell);
                }
                for (; count > 0 && pool.Count > 0; count--)
                {
                    //place random
                    var cellId = UnityEngine.Random.Range(0, pool.Count);
                    var cell = pool[cellId];             
                    pool.RemoveAt(cellId);                  
                    cell.SetMainType(Block.BlockType.Block);                   
                }


            }

        }


        /// <summary>
        /// Turns up to three Block cells in each band of three consecutive rows into
        /// BlockProjectile. Each band row is drawn at most once and asked for one or two of them.
        /// </summary>
        void CreateBallsBlocks(List<List<LevelBuilderCell>> rows)
        {
            // Snapshot of each row's cells that are still plain Block at this moment; only these
            // are candidates.
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {
                blockRows.Add(new List<LevelBuilderCell>());
                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }


            // currentRowId never changes, so nextRowId stays 3 and acts as a fixed band size:
            // every loop iteration takes the first three remaining rows.
            int countInRow = 1;
            int countRowsInArea = 3;

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                // Each band gets a budget of 3. perRow is 1 or 2, because Random.Range with ints
                // excludes its upper bound.
                int budget = countInRow * countRowsInArea;
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                // bandRows copies the lists, so taking cells out of a band row leaves blockRows
                // untouched. The band's rows are then dropped from the front of blockRows, which
                // is what ends the outer loop; the last band may hold fewer than three rows.
                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                // Each step spends up to perRow on one random band row not used yet. Example: with
                // perRow 2 and budget 3, the first row takes 2 and the next takes 1. If the first
                // row had only one Block cell, the unspent 1 returns to the budget, so the second
                // row is asked for 2.
                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                    
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {
                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);

                        cell.SetMainType(Block.BlockType.BlockProjectile);
                    }
                    // Refunds the part of count that this row could not fill.
                    budget += count;
                }

            }


        }




        /// <summary>
        /// Places one BlockCollect per band of six consecutive rows, in a random row of that band
        /// that still has a Block cell; a band whose rows all lack Block cells gets none.
        /// </summary>
        void CreateObjectivesBlocks(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {

                blockRows.Add(new List<LevelBuilderCell>());

                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }

            int countInRow = 1;
            int countRowsInArea = 6;

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                // budget and perRow are both 1, since Random.Range(1, 1) returns its minimum, so
                // each band row tried can take just one cell.
                int budget = countInRow;
                int perRow = UnityEngine.Random.Range(countInRow, budget);
               
                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                // If the drawn row has no Block cells, the 1 is refunded and another row of the
                // band is tried, until one succeeds or the band is used up.
                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                    
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {
                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);

                        cell.SetMainType(Block.BlockType.BlockCollect);
                    }
                    budget += count;
                }
            }
        }


        /// <summary>
        /// Same scheme as CreateObjectivesBlocks, but with bands of three rows: at most one
        /// BlockGift per band.
        /// </summary>
        void CreateGiftBlocks(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {

                blockRows.Add(new List<LevelBuilderCell>());

                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }

            int countInRow = 1;
            int countRowsInArea = 3;

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                // With budget and perRow both 1, a refund after an empty row moves the single gift
                // to another random row of the same band.
                int budget = countInRow;
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                   
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {
                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);

                        cell.SetMainType(Block.BlockType.BlockGift);
                    }
                    budget += count;
                }
            }
        }



        /// <summary>
        /// Converts a few Block cells per band of six rows into MoveBlock. Band rows are tried from
        /// most to fewest Block cells, and only cells with an empty (Non) left or right neighbour
        /// are kept.
        /// </summary>
        void CreateMoveBlocks(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for  (int y = 0; y < rows.Count; y++)
            {
               
                blockRows.Add(new List<LevelBuilderCell>());

                for (int x = 0; x < rows[y].Count; x++)
                {                  
                     if (rows[y][x].MainType == Block.BlockType.Block)
                     {
                            blockRows[y].Add(rows[y][x]);
                     }
                }
            }

            // Drawn once for the whole pass as 1, 2 or 3, so every band gets the same target.
            int countInRow = UnityEngine.Random.Range(1, 4);
            int countRowsInArea = 6;

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                int budget = countInRow;
                // perRow equals budget, so the whole target goes to the first row tried and only
                // the unfilled part carries over to the next row.
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }


                // Bubble sort by descending Block-cell count, repeated until a sweep makes no
                // swap. It swaps only on strictly greater, so rows of equal length keep their
                // order; counts [2,5,5] end as [5,5,2] with the two 5s in their original order.
                if (bandRows.Count > 1)
                {
                    //sort
                    bool swapped;
                    do
                    {
                        swapped = false;

                        for (var iR = bandRows.Count - 1; iR >= 1; iR--)
                        {
                            if (bandRows[iR].Count > bandRows[iR - 1].Count)
                            {
                                var longer = bandRows[iR];
                                var shorter = bandRows[iR - 1];
                                swapped = true;
                                bandRows[iR - 1] = longer;
                                bandRows[iR] = shorter;
                            }
                        }

                    } while (swapped);
                }




                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    // Always takes the front row, the one with the most remaining Block cells, and
                    // removes it so each row is tried once.
                    var rowId = 0;
                    var rowCells = bandRows[rowId];

                    bandRows.RemoveAt(rowId);

                    // Rows with 7 or more Block cells are skipped whole and their count is
                    // refunded, so move blocks land only in rows with at most six Block cells.
                    if (rowCells.Count < 7)
                    {
                        // Every drawn cell is removed whether or not it qualifies, so a row is
                        // scanned at most once and the loop ends even if no cell has an empty
                        // neighbour.
                        while (rowCells.Count > 0 && count > 0)
                        {
                            var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                            var cell = rowCells[cellId];
                            rowCells.RemoveAt(cellId);

                            // Neighbours are looked up as rows[IndexY][IndexX - 1] and
                            // rows[IndexY][IndexX + 1] through GetCell; a missing neighbour yields
                            // null and counts as not empty.
                            LevelBuilderCell leftCell = GetCell(rows, cell.IndexY, cell.IndexX - 1);
                            LevelBuilderCell rightCell = GetCell(rows, cell.IndexY, cell.IndexX + 1);

                            bool nextToEmpty = false;

                            if (leftCell != null)
                            {
                                if (leftCell.MainType == Block.BlockType.Non)
                                {
                                    nextToEmpty = true;
                                }
                            }
                            if (rightCell != null)
                            {
                                if (rightCell.MainType == Block.BlockType.Non)
                                {
                                    nextToEmpty = true;
                                }
                            }

                            // Only a qualifying cell consumes count; cells converted earlier in
                            // this pass are MoveBlock rather than Non, so they never make a
                            // neighbour qualify.
                            if (nextToEmpty)
                            {
                                cell.SetMainType(Block.BlockType.MoveBlock);
                                count--;
                            }
                        }
                    }
                    // Whatever this row could not place, including the whole count of a skipped
                    // row, carries over to the next longest row.
                    budget += count;
                }
            }
        }


         /// <summary>
         /// Gives each band of ten consecutive rows either no BlockStop or one, placed in a random
         /// row of the band.
         /// </summary>
         void CreateStopBlocks(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {

                blockRows.Add(new List<LevelBuilderCell>());

                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }

            int countRowsInArea = 10;

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                // Redrawn per band: Random.Range(0, 2) yields 0 or 1. With 0, budget is 0 and the
                // placement loop does not run.
                int countInRow = UnityEngine.Random.Range(0, 2);
                int budget = countInRow;
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                    
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {
                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);

                        cell.SetMainType(Block.BlockType.BlockStop);
                    }
                    budget += count;
                }

            }
        }

        /// <summary>
        /// Works like CreateStopBlocks, but with bands of two rows, placing 0 or 1 small block per
        /// band.
        /// </summary>
        void CreateSmallBlocks(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {
                blockRows.Add(new List<LevelBuilderCell>());
                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }


            // nextRowId becomes 2, so the layout is walked two rows at a time.
            int countRowsInArea = 2;

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                int countInRow = UnityEngine.Random.Range(0, 2);
                int budget = countInRow;
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                    
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {
                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);

                        // Each placed cell becomes Block2 or Block2Spin, each with an equal
                        // chance.
                        var smallType = UnityEngine.Random.Range(0, 2) == 1 ? Block.BlockType.Block2: Block.BlockType.Block2Spin;

                        cell.SetMainType(smallType);
                    }
                    budget += count;
                }
            }
        }



        /// <summary>
        /// Places up to two bombs per band, with the band size drawn once per pass; each bomb is
        /// one of three types.
        /// </summary>
        void CreateBombs(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {
                blockRows.Add(new List<LevelBuilderCell>());
                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }

            int minRowsInArea = 2;
            // Random.Range(2, 4) gives a band size of 2 or 3 rows, kept for the whole pass.
            int countRowsInArea = UnityEngine.Random.Range(minRowsInArea, minRowsInArea + 2);

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                // 0, 1 or 2 bombs per band. perRow equals this value, so they all go to one random
                // row unless it runs short: with 2 wanted and one Block cell there, 1 is left for
                // another row.
                int countInRow = UnityEngine.Random.Range(0, 3);
                int budget = countInRow;
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                    
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {
                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);
                        // Horizontal, Vertical and Area9 are picked with equal chance for each
                        // cell.
                        var types = new[] {
                         Block.BlockType.Horizontal,
                          Block.BlockType.Vertical,
                            Block.BlockType.Area9
                        };
                        var typeId = UnityEngine.Random.Range(0, types.Length);

                        cell.SetMainType(types[typeId]);
                    }
                    budget += count;
                }
            }
        }


        /// <summary>
        /// Same scheme for triangle blocks: a band size of 1 to 3 rows drawn once, and 0 to 3
        /// triangles per band. Each is one of the four Triangle types, chosen with equal chance.
        /// </summary>
        void CreateTriangles(List<List<LevelBuilderCell>> rows)
        {
            var blockRows = new List<List<LevelBuilderCell>>();

            for (int y = 0; y < rows.Count; y++)
            {
                blockRows.Add(new List<LevelBuilderCell>());
                for (int x = 0; x < rows[y].Count; x++)
                {
                    if (rows[y][x].MainType == Block.BlockType.Block)
                    {
                        blockRows[y].Add(rows[y][x]);
                    }
                }
            }

            // Band size is fixed for the pass; with 1, each row is its own band and may get up to
            // three triangles.
            int countRowsInArea = UnityEngine.Random.Range(1, 4);

            int currentRowId = 0;
            int nextRowId = currentRowId + countRowsInArea;

            while (blockRows.Count > 0)
            {
                // 0 to 3, redrawn for every band.
                int countInRow = UnityEngine.Random.Range(0, 4);
                int budget = countInRow;
                int perRow = UnityEngine.Random.Range(countInRow, budget);

                var bandRows = new List<List<LevelBuilderCell>>();
                for (int y = 0; y < blockRows.Count && y < nextRowId; y++)
                {
                    bandRows.Add(new List<LevelBuilderCell>());
                    for (int x = 0; x < blockRows[y].Count; x++)
                    {
                        bandRows[y].Add(blockRows[y][x]);
                    }
                }
                for (int y = 0; blockRows.Count > 0 && y < nextRowId; y++)
                {
                    blockRows.RemoveAt(0);
                }

                while (budget > 0 && bandRows.Count > 0)
                {
                    int count = Mathf.Min(budget, perRow);
                    budget -= count;

                    var rowId = UnityEngine.Random.Range(0, bandRows.Count);
                    var rowCells = bandRows[rowId];
                  
                    bandRows.RemoveAt(rowId);

                    for (; rowCells.Count > 0 && count > 0; count--)
                    {

                        var cellId = UnityEngine.Random.Range(0, rowCells.Count);
                        var cell = rowCells[cellId];
                        rowCells.RemoveAt(cellId);
                        var types = new[] {
                         Block.BlockType.Triangle1,
                          Block.BlockType.Triangle2,
                          Block.BlockType.Triangle3,
                            Block.BlockType.Triangle4
                        };
                        var typeId = UnityEngine.Random.Range(0, types.Length);

                        cell.SetMainType(types[typeId]);
                    }
                    budget += count;
                }
            }
        }


        /// <summary>
        /// Bounds-checked lookup used by CreateMoveBlocks to probe the cells at IndexX - 1 and
        /// IndexX + 1; a null result means there is no neighbour at that position.
        /// </summary>
        LevelBuilderCell GetCell(List<List<LevelBuilderCell>> rows, int y, int x)
        {
            if (rows.Count <= y)
            {
                return null;
            }
            if (rows[y].Count <= x)
            {
                return null;
            }
            // A negative x, as for the left neighbour of the cell at index 0, passes the length
            // checks above and is rejected here.
            if (x < 0 || y < 0)
            {
                return null;
            }


            return rows[y][x];

        }

    }

}
