/*
 * Builds and scrolls the brick grid. CreateGrid parses the level JSON, sizes cells from the four
 * edge markers, places one block per non-empty cell under GridParent and gives each block its
 * lives. It then starts a coroutine that raises the grid into view and steps it down once. Blocks
 * sit at local positions under GridParent, so moving that one parent scrolls the whole board.
 * MoveOneDown ends by raising OnBoardChange and setting Finish, and Update hides blocks that drift
 * outside the visible band.
 */
using UnityEngine;
using System.Collections;
using BrickShooter;
using System.Collections.Generic;

namespace BrickShooter {

public class Board : MonoBehaviour {

	/// <summary>
	/// The level data is 7 columns by 25 rows, but only boardHighet (9) rows fit between the top
	/// and bottom markers; the other rows stay off-screen until the grid scrolls.
	/// </summary>
	public const float width = 7;
	public const float highet = 25;

	public const float boardWidth = width;
	public const float boardHighet = 9; 

	public const int visibleRows = 6;

	public static Board instance;
	public static GridData CurrentGridData;

	public float CellSize;

	public Transform GridParent;
	public GameObject[] BlocksPrefabs;

	public RectTransform Canvas;

	public RectTransform TopSpot;
	public RectTransform BottomSpot;
	public RectTransform LeftSpot;
	public RectTransform RightSpot;

	public bool Finish;

	/// <summary>
	/// Indexed [column][row], with null for empty cells; loops here skip entries that are null or
	/// have lives &lt;= 0.
	/// </summary>
	List<List<Block>> Blocks=new List<List<Block>>();

	/// <summary>
	/// Highest row index that holds a block; MoveUpC uses it to start the grid with that row in the
	/// top visible cell.
	/// </summary>
	private int HighestBlockY;
	public event System.Action OnBoardChange;

	public bool test;
	private bool up;

	void Awake()
	{
		Finish = false;
		instance = this;
	}


	public void OnChange()
	{
		if (OnBoardChange != null)
		{
			OnBoardChange();
		}
	}

	/// <summary>
	/// Returns {left, right}: the nearest live blocks level with center, or LeftSpot and RightSpot
	/// when nothing lies between center and that wall. Each candidate is compared with the current
	/// pick, so the result narrows toward center.
	/// </summary>
	public Transform[] GetSidesBlocks(Transform center)
	{
		Transform[] blocks = new Transform[2] {LeftSpot,RightSpot };


		Vector3 centerPos = center.position;
		for (int i=0;i<Blocks.Count;i++)
		{
			for (int j = 0; j < Blocks[i].Count; j++)
			{
				if (Blocks[i][j] == null) continue;
				if (Blocks[i][j].lives <= 0) continue;
				if (Blocks[i][j].transform == center) continue;
				Vector3 pos = Blocks[i][j].transform.position;



				// Rows are matched by world y within 0.2 cells; with CellSize 1, a block 0.15
				// below center still counts as level.
				if (Mathf.Abs(pos.y - center.position.y) > CellSize * 0.2f) continue;
				{
					Vector3 vLeft = blocks[0].position;
					Vector3 vRight = blocks[1].position;

					if (pos.x>centerPos.x && pos.x < vRight.x)
					{
						blocks[1] = Blocks[i][j].transform;
					}

					if (pos.x < centerPos.x && pos.x > vLeft.x)
					{
						blocks[0] = Blocks[i][j].transform;
					}
					

				}
				
			}
		}

		return blocks;
	}

	/// <summary>
	/// Collects live blocks whose centres lie strictly inside the rectangle, leaving out any at or
	/// above TopSpot so hidden rows are not hit.
	/// </summary>
	public List<Block> GetAreaBlocks(Vector2 topRight, Vector2 bottomLeft)
	{
		List<Block> blocks = new List<Block>();

		
		for (int i = 0; i < Blocks.Count; i++)
		{
			for (int j = 0; j < Blocks[i].Count; j++)
			{
				if (Blocks[i][j] == null) continue;
				if (Blocks[i][j].lives <= 0) continue;

				Vector3 pos = Blocks[i][j].transform.position;
				if (pos.x>bottomLeft.x && pos.x<topRight.x && pos.y>bottomLeft.y && pos.y<topRight.y)
				{
					if (pos.y <TopSpot.position.y)
					{
						blocks.Add(Blocks[i][j]);
					}
				}

			}
		}


		return blocks;
	}

	public static void ParseGridData(SimpleJSON.JSONClass json)
	{
		CurrentGridData = new GridData();
		CurrentGridData.ParseJson (json["board"].AsObject);
	}

	/// <summary>
	/// Fits square cells into the area the markers span, then recentres the markers on the origin
	/// at the board edges. Markers 14 apart horizontally and 27 vertically give CellSize =
	/// min(14/7, 27/9) = 2, so the board spans x -7..7 and y -9..9.
	/// </summary>
	void SetBounds()
	{
		float refxSize = (RightSpot.position.x - LeftSpot.position.x);
		float refySize = (TopSpot.position.y - BottomSpot.position.y);

		CellSize = Mathf.Min(refxSize/Board.width,refySize/Board.boardHighet);
		float delta = 1f / Canvas.transform.localScale.x;

		TopSpot.transform.position = new Vector3(0,CellSize*boardHighet*0.5f, Canvas.position.z);
		BottomSpot.transform.position = new Vector3(0,-CellSize*boardHighet*0.5f, Canvas.position.z);
		RightSpot.transform.position = new Vector3(CellSize* boardWidth * 0.5f, 0, Canvas.position.z);
		LeftSpot.transform.position = new Vector3(-CellSize * boardWidth * 0.5f, 0, Canvas.position.z);

		// Each wall collider is 3 world units thick (delta turns world lengths into the canvas's
		// local units) and is offset outward by half that, so its inner face lies on the board
		// edge.
		float deltaWoll = 3;
		BoxCollider2D b = TopSpot.gameObject.AddComponent<BoxCollider2D> ();
		b.size = new Vector2 (delta * CellSize * boardWidth * deltaWoll, delta * deltaWoll);
		b.offset = new Vector2 (0, delta * deltaWoll*0.5f);

		b = BottomSpot.gameObject.AddComponent<BoxCollider2D> ();
		b.size = new Vector2 (delta * CellSize * boardWidth*deltaWoll, delta * deltaWoll);
		b.offset = new Vector2 (0, -delta * deltaWoll*0.5f);

		b = RightSpot.gameObject.AddComponent<BoxCollider2D> ();
		b.size = new Vector2 (delta*deltaWoll, delta*CellSize*boardHighet);
		b.offset = new Vector2 (delta * deltaWoll * 0.5f,0);
		// Index 0 is the marker itself, so index 1 is its first child, stretched to the wall
		// height plus 10.
		RightSpot.GetComponentsInChildren<RectTransform> () [1].sizeDelta= new Vector2 (1000, b.size.y + 10);

		b = LeftSpot.gameObject.AddComponent<BoxCollider2D> ();
		b.size = new Vector2 (delta*deltaWoll, delta*CellSize*boardHighet);
		b.offset = new Vector2 (- delta * deltaWoll * 0.5f,0);
		LeftSpot.GetComponentsInChildren<RectTransform> () [1].sizeDelta= new Vector2 (1000, b.size.y + 10);

	}

	public void CreateGrid(SimpleJSON.JSONClass json)
	{
		ParseGridData (json);
		SetBounds ();

		// SetBounds must run first, since GetBottom and GetXYPosition scale by CellSize.
		GridParent.transform.position = GetBottom();

		int collect = 0;
		int totalScore = 0;
		for (int i = 0; i < Board.width; i++) {
			Blocks.Add (new List<Block> ());
			for (int j = 0; j < Board.highet; j++) {
				GridCell gc = CurrentGridData.GetCell (i, j);
				Blocks [i].Add (null);

				if (gc.type == Block.BlockType.Non)
					continue;

				HighestBlockY = j <= HighestBlockY ? HighestBlockY : j;

				GameObject go = GameObject.Instantiate (BlocksPrefabs [(int)gc.type - 1]);
				Block b = go.GetComponent<Block> ();
				b.transform.SetParent (GridParent);
				b.transform.localPosition = GetXYPosition( i, j);
				// Scales the sprite so its rendered bounds fill exactly one cell.
				b.transform.localScale = new Vector3 (CellSize / b.GetComponent<SpriteRenderer>().bounds.size.x, CellSize / b.GetComponent<SpriteRenderer>().bounds.size.y, 0);
				b.gameObject.SetActive (true);
				Blocks [i] [j] = b;

				if(gc.type==Block.BlockType.BlockCollect)
				{
					collect++;
				}

				// roll 0-4 keeps the base, 5-6 gives -0.5 and 7-9 gives +0.5, but a stop or
				// projectile block rolling 9 gets +1. Example at j=2: base 5, so lives are 5, 3 or 7
				// (10); higher rows are stronger.
				int roll = Random.Range (0, 10);
				float livesFactor = 0;
				if (roll >= 5)
					livesFactor = -0.5f;
				if (roll >= 7)
					livesFactor = 0.5f;
				if (roll >= 9 && (gc.type == Block.BlockType.BlockStop || gc.type == Block.BlockType.BlockProjectile))
					livesFactor = 1f;
				b.lives = j + 3 + (int)((j + 3) * livesFactor);
				totalScore += b.lives + 10;
			}
		}

		GameHandler.instance.collectBlocks = collect;
		// maxScore is 90% of the sum of lives plus 10 per block, truncated: one block with 5 lives
		// gives 15 and maxScore 13.
		GameHandler.instance.maxScore = (int)(totalScore * 0.9f);

        // A separate pass, so every cell of Blocks is filled before any SetUp runs.
        for (int i = 0; i < Board.width; i++)
        {
            for (int j = 0; j < Board.highet; j++)
            {
                if (Blocks[i][j] != null)
                {
                    Blocks[i][j].SetUp(i, j);
                }
            }
        }

		StartCoroutine (MoveUpC ());

		Update();
	}



	public Block GetBlock(int x,int y)
	{
		if (x >= width || x < 0) return null;
		if (y >= highet || y < 0) return null;

		if (Blocks[x][y] != null)
		{
			return Blocks[x][y];

        }
		return null;
	}



	/// <summary>
	/// Local position relative to GridParent: columns are centred on x = 0 and row 0 sits half a
	/// cell up. With CellSize 1, (0, 0) maps to (-3, 0.5) and (6, 2) to (3, 2.5).
	/// </summary>
	Vector3 GetXYPosition(int x,int y)
	{
		return new Vector3 (CellSize * 0.5f + x * CellSize - CellSize*width/2f,(CellSize * 0.5f + y * CellSize),0);
	}



	/// <summary>
	/// Each frame, hides live blocks within 0.4 cells of the top or bottom marker or beyond it, and
	/// shows the rest.
	/// </summary>
	void Update()
	{
		for (int i = 0; i < Blocks.Count; i++) {
			for (int j = 0; j < Blocks[i].Count; j++) {
				if (Blocks [i] [j] == null)
					continue;
				if (Blocks [i] [j].lives <= 0)
					continue;

				bool top = false;
				bool bottom = false;

				top = Blocks [i] [j].transform.position.y > instance.TopSpot.position.y - CellSize * 0.4f;
				bottom = Blocks [i] [j].transform.position.y < instance.BottomSpot.position.y + CellSize * 0.4f;

				Blocks [i] [j].gameObject.SetActive (!top && !bottom);

			}
		}
	}

	public void MoveOneDown()
	{
		StartCoroutine (MoveOneDownC ());
	}

	/// <summary>
	/// OnBoardChange listeners run before Finish is set.
	/// </summary>
	void OnGridMoveFinish ()
	{
		OnChange ();
		Finish = true;
	}

	/// <summary>
	/// HighestBlockY 20 gives highY 12, so the parent starts 12 cells below GetBottom and row 20
	/// lands at bottom + 8.5 cells. The lift then brings the lowest live block 3 cells above the
	/// bottom.
	/// </summary>
	IEnumerator MoveUpC()
	{
		float highY = (HighestBlockY - boardHighet + 1);
		Vector3 startPos = GetBottom () - new Vector3 (0, (CellSize * highY), 0);
		GridParent.transform.position = startPos;

		Vector3 endPos = startPos + (new Vector3 (0, GetMoveDistance(true), 0));


		if (Bot.IsActive())
		{
			GridParent.transform.position = endPos;
		}
		else
		{
			// Waits 1 second, then moves linearly over 3 seconds; val is clamped so the last frame
			// lands on endPos.
			yield return new WaitForSeconds (1);
			float start = Time.time;
			float val = 0;
			float dur = 3f;
			while (val < 1) {
				val =(Time.time - start) / dur;
				val = (val > 1)?1:val;

				GridParent.transform.position = Vector3.Lerp (startPos, endPos, val);
				yield return null;
			}
		}

		MoveOneDown ();
		

	}


	/// <summary>
	/// Mathf.Max of two negative distances picks the shorter drop, so the grid stops once the
	/// lowest live block is 3 cells above the bottom or the highest block is 8 cells up. lowDist -2
	/// and highDist -1 move it down 1 cell.
	/// </summary>
	IEnumerator MoveOneDownC()
	{
		float dur = 0.50f;
		float start = Time.time;
		float val = 0;

		Vector3 startPos = GridParent.transform.position;
		Vector3 endPos = startPos + new Vector3 (0, GetMoveDistance(false), 0);


		if (Bot.IsActive())
		{
			GridParent.transform.position = endPos;
		}else if (endPos.y > startPos.y)
		{
			OnGridMoveFinish ();
			yield break;
		}
		else
		{
			while (val < 1)
			{
				val = (Time.time - start) / dur;
				val = val > 1 ? 1 : val;
				GridParent.transform.position = Vector3.Lerp(startPos, endPos, val);
				yield return null;
			}
		}

		OnGridMoveFinish();
	}


	/// <summary>
	/// Same rule as Update, but with a 0.9-cell margin.
	/// </summary>
	void ShowHideBlocks()
	{
		for (int i = 0; i < Blocks.Count; i++) {
			for (int j = 0; j < Blocks[i].Count; j++) {
				if (Blocks [i] [j] == null)
					continue;
				if (Blocks [i] [j].lives <= 0)
					continue;
				Vector3 v = Blocks [i] [j].transform.position;
				bool inView = v.y < TopSpot.position.y-CellSize*0.9f && 
						 v.y > BottomSpot.position.y+CellSize*0.9f;
				Blocks [i] [j].gameObject.SetActive (inView);
			}
		}
	}

	/// <summary>
	/// highY counts every non-null block, dead ones included, while lowY counts only live ones.
	/// lowDist puts the lowest live block 3 cells above the bottom, and highDist puts the highest block
	/// 8 cells above. With no live blocks, lowY stays 100000 and lowDist is a large negative.
	/// </summary>
	float GetMoveDistance(bool ignoreTop)
	{
        float lowY = 100000;
		float highY = -100000;

		for (int i = 0; i < Blocks.Count; i++) {
			for (int j = 0; j < Blocks[i].Count; j++) {
				if (Blocks [i] [j] == null)
					continue;
				{
					Vector3 v = Blocks[i][j].transform.position;
					highY = (v.y > highY) ? v.y : highY;

				}
				if (Blocks [i] [j].lives <= 0)
					continue;
				{

					Vector3 v = Blocks[i][j].transform.position;
					lowY = (v.y < lowY) ? v.y : lowY;


				}

			}
		}

		float lowDist = (GetBottom().y + 3 * CellSize) - lowY;
        float highDist = (GetBottom().y + 8 * CellSize) - highY;

        if (ignoreTop)
        {
            return lowDist;
        }

        return Mathf.Max(lowDist, highDist);
	}

	/// <summary>
	/// Bottom edge of the board at x = 0, since SetBounds centres the board on the origin.
	/// </summary>
	public Vector3 GetBottom()
	{
		return new Vector3 (0,-CellSize*boardHighet*0.5f);
	}
}

}
