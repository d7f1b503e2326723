/*
 * Holds the level layout as a 7×25 grid of GridCell, indexed by column first like Board.Blocks.
 * ParseJson starts every cell as Non, then applies each JSON entry's X, Y and type M; a later
 * entry for the same cell overwrites an earlier one.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace BrickShooter
{
    public class GridData
    {
        public int rows;
        public int score;
        public int moves;

        List<List<GridCell>> GridCells;

		public GridData()
		{
			
		}


        public void ParseJson(JSONClass json)
        {
			GridCells = new List<List<GridCell>>();

			for (int i = 0; i < Board.width; i++) {
				GridCells.Add (new List<GridCell> ());
				for (int j = 0; j < Board.highet; j++) {
					GridCells [i].Add (new GridCell (i, j, Block.BlockType.Non));
				}
			}

            
			for (int i = 0; i < json.Count; i++) {
				int x = int.Parse (json[i]["X"]);
				int y = int.Parse (json[i]["Y"]);
				int t = int.Parse (json[i]["M"]);
				GridCells [x][y].x = x;
				GridCells [x][y].y = y;
				GridCells [x][y].type = (Block.BlockType)t;
			}

        }


		/// <summary>
		/// Out-of-range coordinates yield a new cell with a random type value of 0 or 1 instead of
		/// a stored one.
		/// </summary>
		public GridCell GetCell(int x,int y)
		{
			if (x >= 0 && y >= 0 && GridCells.Count>x && GridCells[x].Count>y)
			{
				return GridCells[x][y];
			}

			return new GridCell (x, y, (Block.BlockType)Random.Range (0, 2));
		}

    }


	public class GridCell
	{
		public int x;
		public int y;
		public Block.BlockType type;

		public GridCell(int x,int y,Block.BlockType type)
		{
			this.x = x;
			this.y = y;
			this.type = type;
		}


	}
}
