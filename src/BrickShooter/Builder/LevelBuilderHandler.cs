/*
 * Runs the level editor screen: at Awake it fills CellsParent with a 7 by 25 grid of cells. It
 * moves levels between that grid and JSON files named by level number in a folder under
 * Application.dataPath. A level file holds a "board" object of non-empty cells and a "rules"
 * object of score and moves text. Save, load and play all take the level number from
 * LevelInputField. Play hands the parsed level to OverRideEvents and loads the game scene, a path
 * Bot also uses. Other scripts reach the handler through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace BrickShooter.Builder
{
	public class LevelBuilderHandler : MonoBehaviour
	{
		public static LevelBuilderHandler instance;

		public List<LevelBuilderCell> AllCells = new List<LevelBuilderCell> ();
		public List<List<LevelBuilderCell>> AllCellsXY = new List<List<LevelBuilderCell>> ();
		public RectTransform CellsParent;
		public GameObject prefab;

		public InputField MovesInputField;
		public InputField ScoreInputField;

		public InputField UserInputField;
		public InputField LevelInputField;

		public InputField WebLevelInputField;

		public bool BCS;
		public int RawStart;
		public int RawCount;

		public int BotLevelStart;
		public int BotLevelCount;

		float CellSize;
		Vector3 WorldSize;

		string lastScore;

		void Awake ()
		{
			instance = this;
			Create ();
		}

		public void Create ()
		{
			int sizeX = 7;
			int sizeY = 25;

			WorldSize = CellsParent.GetComponent<RectTransform> ().sizeDelta;
			// Square cell side that fits both directions: a 700 by 2000 parent gives min(100, 80)
			// = 80.
			CellSize = Mathf.Min (WorldSize.x / sizeX, WorldSize.y / sizeY);

			prefab.GetComponent<RectTransform> ().sizeDelta = new Vector2 (CellSize, CellSize);

			CreateGrid (sizeX, sizeY);
		}

		void CreateGrid (int sizeX, int sizeY)
		{
			// Cells are added column by column, so a cell's AllCells index is x * sizeY + y: cell
			// (2, 3) sits at 53. AllCellsXY is indexed [x][y].
			for (int x = 0; x < sizeX; x++) {
				AllCellsXY.Add (new List<LevelBuilderCell> ());
				for (int y = 0; y < sizeY; y++) {
					AllCells.Add (null);

					GameObject tmpGameObject = Instantiate (prefab);

					tmpGameObject.transform.SetParent (CellsParent, false);

					LevelBuilderCell tmpLevelBuilderCell = tmpGameObject.GetComponent<LevelBuilderCell> ();
					tmpLevelBuilderCell.SetIndexes (x, y);

					AllCells [AllCells.Count - 1] = tmpLevelBuilderCell;

					tmpGameObject.transform.localPosition = GetBrickFirstPosition (x, y);
					tmpGameObject.SetActive (true);

					AllCellsXY [x].Add (tmpLevelBuilderCell);
				}
			}
		}

		Vector3 GetBrickFirstPosition (float x, float y)
		{
			// Cell centres start half a cell in from -WorldSize / 2: with a cell size of 80 and a
			// width of 700, x = 0 gives 40 - 350 = -310.
			float posX = CellSize * x - WorldSize.x * 0.5f + CellSize * 0.5f;
			float posY = CellSize * y - WorldSize.y * 0.5f + CellSize * 0.5f;

			return new Vector3 (posX, posY, 0f);
		}

		public static JSONClass ConvertObjectivesToJson ()
		{
			JSONClass json = new JSONClass ();

			return json;
		}

		public static JSONClass ConvertBoardToTileDataJson ()
		{
			JSONClass json = new JSONClass ();

			for (int i = 0; i < instance.AllCells.Count; i++) {
				// Only non-empty cells are written, keyed by their list index. Each entry holds X,
				// Y and the main type as integer text M.
				if (instance.AllCells [i].MainType == Block.BlockType.Non) {
					continue;
				}

				JSONClass boardData = new JSONClass ();

				boardData ["X"] = instance.AllCells [i].IndexX.ToString ();
				boardData ["Y"] = instance.AllCells [i].IndexY.ToString ();
				boardData ["M"] = ((int)instance.AllCells [i].MainType).ToString ();
				json.Add (i.ToString (), boardData);
			}

			return json;
		}

		public static void ConvertJsonToTileData (JSONClass json)
		{
			// Every cell is cleared first, so cells absent from the JSON end up empty.
			for (int i = 0; i < instance.AllCells.Count; i++) {
				instance.AllCells [i].MainType = Block.BlockType.Non;
				instance.AllCells [i].SubType = 0;
				instance.AllCells [i].SetGraphics ();
			}

			// Entries are read by position, not by key. Each is matched to a cell by scanning for
			// equal X and Y, so coordinates outside the grid change nothing, and non-numeric
			// values make int.Parse throw.
			for (int i = 0; i < json.Count; i++) {
				int importedX = int.Parse (json [i] ["X"]);
				int importedY = int.Parse (json [i] ["Y"]);
				int blockType = int.Parse (json [i] ["M"]);
				for (int j = 0; j < instance.AllCells.Count; j++) {
					if (instance.AllCells [j].IndexX == importedX && instance.AllCells [j].IndexY == importedY) {
						instance.AllCells [j].MainType = (Block.BlockType)blockType;
						instance.AllCells [j].SetGraphics ();
					}
				}
			}
		}

		JSONClass rulesFromUi ()
		{
			JSONClass json = new JSONClass ();

			json ["score"] = ScoreInputField.text;
			json ["moves"] = MovesInputField.text;

			// Logs the level number as an error when the score text equals the previous call's,
			// which flags repeated scores across consecutive saves.
			if (ScoreInputField.text == lastScore) {
				Debug.LogError (LevelInputField.text);
			}
			lastScore = ScoreInputField.text;

			return json;
		}

		void rulesUiFromJson (JSONClass json)
		{
			ScoreInputField.text = json ["score"];
			MovesInputField.text = json ["moves"];
		}

		bool HaveAnyObjective ()
		{
			return false;
		}

		public void CreateRawLevels ()
		{
			StartCoroutine (CreateRawLevelsC ());
		}

		IEnumerator CreateRawLevelsC ()
		{
			// Only runs for a start above 8. The inclusive loop makes RawCount + 1 levels, and the
			// integer Range gives moves from 18 to 28.
			if (RawStart > 8) {
				for (int i = RawStart; i <= RawStart + RawCount; i++) {
					RandomLevelGenerater.instance.Random ();
					LevelInputField.text = i.ToString ();

					MovesInputField.text = Random.Range (18, 29).ToString ();
					yield return new WaitForFixedUpdate ();

					SaveLevel ();
				}
			}
		}

		public void SaveLevel (int templateIndex = 0)
		{
			int level = 0;

			try {
				// Non-numeric level text, and levels above 10000, end the save without writing.
				level = int.Parse (LevelInputField.text);
			} catch {
				return;
			}

			if (level > 10000) {
				return;
			}

			string levelPath = Application.dataPath + "/BrickShooter/JsonBrickShooter/";

			JSONClass json = new JSONClass ();
			json ["board"] = ConvertBoardToTileDataJson ();
			json ["rules"] = rulesFromUi ();
				
			SaveAndReadFromFile.instance.WritingToFile (level.ToString (), json.ToString (), levelPath);
		}

		public void LoadLevel ()
		{
			int level = 0;
			try {
				level = int.Parse (LevelInputField.text);
			} catch {
				return;
			}


			string levelPath = Application.dataPath + "/BrickShooter/JsonBrickShooter/";

			string fileString = SaveAndReadFromFile.ReadFile (level, levelPath);

			// ReadFile returning the text "null" stops the load and leaves the grid unchanged.
			if (fileString == "null") {
				return;
			}

			JSONClass json = JSON.Parse (fileString).AsObject;

			ConvertJsonToTileData (json ["board"].AsObject);
			rulesUiFromJson (json ["rules"].AsObject);

			if (BCS) {
				// With BCS set, the fields are overwritten from the file's "bd" data, with moves
				// rounded down to even: a minm of 27 gives 26.
				MovesInputField.text = ((int.Parse (json ["bd"] ["minm"].Value) / 2) * 2).ToString ();
				ScoreInputField.text = json ["bd"] ["mins"].Value;
			}
		}

		public void PlayLevel ()
		{
			int level = 0;
			try {
				level = int.Parse (LevelInputField.text);
			} catch {
				return;
			}

			string levelPath = Application.dataPath + "/BrickShooter/JsonBrickShooter/";

			string fileString = SaveAndReadFromFile.ReadFile (level, levelPath);

			if (fileString == "null") {
				return;
			}

			JSONClass json = JSON.Parse (fileString).AsObject;
			OverRideEvents.instance.OnPressedPlayLevelButton (level, json, null);
			SceneManager.LoadScene ("BrickShooterGame");
		}

		public void SetCellMainTypeOnClick (int index)
		{
			// The button index is cast straight to a block type and applied to every selected
			// cell.
			foreach (LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells) {
				cell.SetMainType ((Block.BlockType)index);
			}
		}

		public void SetCellSubTypeOnClick (int index)
		{
			foreach (LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells) {
				cell.SetSubType (index);
			}
		}
	}
}
