/*
 * Runs the level editor. Awake lays out a grid of LevelBuilderCell objects under CellsParent, and
 * SaveLevel, LoadLevel and PlayLevel move levels between that grid, the objectives in
 * LevelBuilderObjectives, the rules input fields and JSON files named by level number. A saved
 * level has the keys tm, board, objs and rules, and its board records each cell's X, Y and main
 * type. The CreateRaw and BCS flags choose which folder each operation reads or writes.
 * StartBotPlay hands a level range to BotTester, and CreateRawLevels loads and resaves a fixed
 * range of levels, one per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;
using Object = System.Object;

using MatchThree;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MatchThree.Builder {
/// <summary>
/// Editor controller that builds the 9x12 cell grid and converts board, objectives and rules to and
/// from level JSON. BCS is checked after CreateRaw, so it wins when both are set.
/// </summary>
public class LevelBuilderHandler : MonoBehaviour
{
      /// <summary>
      /// Set in Awake. The static conversion methods read AllCells through this field, so they rely
      /// on this component having woken first.
      /// </summary>
      public static LevelBuilderHandler instance;
      

      /// <summary>
      /// Filled once by CreateGrid. The order of this list sets the keys used in the board JSON.
      /// </summary>
      public List<LevelBuilderCell> AllCells = new List<LevelBuilderCell>();

      public RectTransform CellsParent;
      public GameObject prefab;

      public InputField MovesInputField;
      public InputField ColorsInputField;
      public InputField ScoreInputField;
      public InputField UserInputField;


      public InputField LevelInputField;
      public InputField WebLevelInputField;

      /// <summary>
      /// With BCS set, LoadLevel also overwrites the moves and score fields with the bot data.
      /// </summary>
      public bool BCS;
      public bool CreateRaw;
      public int RawStart;
      public int RawCount;

      /// <summary>
      /// First level and level count that StartBotPlay hands to BotTester.
      /// </summary>
      public int BotLevelStart;
      public int BotLevelCount;


      private float CellSize;
      private Vector3 WorldSize;

      /// <summary>
      /// Score text from the previous rulesFromUi call, compared on the next call.
      /// </summary>
      private string lastScore;

      // Use this for initialization
      void Awake()
      {
            instance = this;
            Create();

      }

      public void Create()
      {
            int sizeX = Board.MaxBoardCells;
            int sizeY = Board.MaxBoardCellsY;

            // Cell size comes from the parent's width alone, and cells are square. For example, a
            // width of 900 with 9 columns gives 100.
            WorldSize = CellsParent.GetComponent<RectTransform>().sizeDelta;
            CellSize = WorldSize.x / sizeX;

            // The prefab is resized before CreateGrid instantiates it, so every copy gets this
            // size.
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(CellSize, CellSize);
            CreateGrid(sizeX, sizeY);
      }




      private void CreateGrid(int sizeX, int sizeY)
      {

            for (int i = 0; i < sizeX; i++)
            {
                  for (int j = 0; j < sizeY; j++)
                  {
                        AllCells.Add(null);

                        GameObject cellObject = Instantiate(prefab);
                        cellObject.transform.SetParent(CellsParent, false);
                        LevelBuilderCell cell = cellObject.GetComponent<LevelBuilderCell>();
                        cell.SetIndexes(i,j);
                        // Cells are stored x-major, so a cell's list index is x * 12 + y. Saved
                        // board keys use this index.
                        AllCells[AllCells.Count - 1] = cell;
                        cellObject.transform.localPosition = GetBrickFirstPosition(i, j);

                        cellObject.SetActive(true);
                  }
            }
            
      }
      private Vector3 GetBrickFirstPosition(float x, float y)
      {
            float size = CellSize;

            // Places each cell by its center. With a size of 100 and a width of 900, x = 0 gives 0
            // - 450 + 50 = -400 and x = 8 gives 400. The y offset uses the parent's height, so the
            // grid is centered vertically only when that height equals the row count times
            // CellSize.
            float xPos = ((size * x) - (WorldSize.x * 0.5f)) + size * 0.5f;
            float yPos = ((size * y) - (WorldSize.y * 0.5f)) + size * 0.5f;

            return new Vector3(xPos, yPos, 0);
      }

      /// <summary>
      /// Keys are list indexes ("0", "1", and so on). IsOn is stored as "1" or "0", and enums as
      /// integer strings. It reads the list as it stands, so SaveLevel calls SyncFromUi first.
      /// </summary>
      public static JSONClass ConvertObjectivesToJson()
      {
            JSONClass objs = new JSONClass();


            List<ObjectiveData> list = LevelBuilderObjectives.instance.ObjectivesDataList;

            for (int i = 0; i < list.Count; i++)
            {
                  JSONClass objData = new JSONClass();
                  objData["IsOn"] = list[i].IsOn ? "1" : "0";
                  objData["ObjectiveType"] = ((int)list[i].ObjectiveType).ToString();
                  objData["mainType"] = ((int)list[i].mainType).ToString();
                  objData["subType"] = ((int)list[i].subType).ToString();
                  objData["TotalCount"] = list[i].TotalCount.ToString();
                  objData["TotalTypes"] = list[i].TotalTypes.ToString();
                  objs.Add(i.ToString(), objData);
            }
            return objs;

      }

      public static List<ObjectiveData> ConvertJsonToObjectives(JSONClass json)
      {
            return GameHandler.GetObjectivesDataFromLevelJson(json);
      }

      /// <summary>
      /// Keys are list indexes. Only X, Y and M are stored; sub types are not written.
      /// </summary>
      public static JSONClass ConvertBoardToTileDataJson()
      {
            JSONClass board = new JSONClass();
            for (int i = 0; i < instance.AllCells.Count; i++)
            {
                  JSONClass tileData = new JSONClass();

                  tileData["X"] = instance.AllCells[i].IndexX.ToString();
                  tileData["Y"] = instance.AllCells[i].IndexY.ToString();
                  tileData["M"] = instance.AllCells[i].MainType.ToString();
                  
                  board.Add(i.ToString(), tileData);

            }
            return board;


      }

      /// <summary>
      /// Cells are matched by X and Y, not by key, and each entry scans the whole list. MainType is
      /// set directly rather than through SetMainType, so SubType is left as it was, and cells
      /// missing from the JSON keep their current type.
      /// </summary>
      public static void ConvertJsonToTileData(JSONClass json)
      {
            for (int i = 0; i < json.Count; i++)
            {
                  int indexX = int.Parse(json[i]["X"]);
                  int indexY = int.Parse(json[i]["Y"]);
                  int type = int.Parse(json[i]["M"]);

                  for (int j = 0; j < instance.AllCells.Count; j++)
                  {
                        if (instance.AllCells[j].IndexX == indexX && instance.AllCells[j].IndexY == indexY)
                        {
                              instance.AllCells[j].MainType = type;
                              instance.AllCells[j].SetGraphics();
                        }
                  }
            }
      }

      /// <summary>
      /// Copies the rules as raw text without parsing them. When the score equals the previous
      /// call's score, the level field's text is logged as an error. lastScore is updated on every
      /// call.
      /// </summary>
      private JSONClass rulesFromUi()
      {
            JSONClass jsonData = new JSONClass();

            jsonData["score"] = ScoreInputField.text;
            jsonData["colors"] = ColorsInputField.text;
            jsonData["moves"] = MovesInputField.text;
            
            if(ScoreInputField.text == lastScore)
            {
                  Debug.LogError(LevelInputField.text);

            }
            lastScore = ScoreInputField.text;
            return jsonData;


      }


      private void rulesUiFromJson(JSONClass json)
      {
            ScoreInputField.text = json["score"];
            ColorsInputField.text = json["colors"];
            MovesInputField.text = json["moves"];

      }

      /// <summary>
      /// Returns true at the first objective whose IsOn is set.
      /// </summary>
      private bool HaveAnyObjective()
      {
            for (int i = 0; i < LevelBuilderObjectives.instance.ObjectivesDataList.Count; i++)
            {
                  if (LevelBuilderObjectives.instance.ObjectivesDataList[i].IsOn == true)
                        return true;
            }
            return false;

      }

      public void CreateRawLevels()
      {
            StartCoroutine(CreateRawLevelsC());
      }

      /// <summary>
      /// Loads and then saves levels 1 to 203, using whichever folders the flags select, and yields
      /// one frame between levels. With CreateRaw set, reads and writes both use raw/, so each file
      /// is rewritten in place from the editor state.
      /// </summary>
      IEnumerator CreateRawLevelsC()
      {
            for(int i=1;i<=203;i++)
            {
                  LevelInputField.text = i.ToString();
                  LoadLevel();
                  SaveLevel();
                  yield return null;
            }

      }




      public void SaveLevel(int templateIndex = 0)
      {
            // Pulls the UI values into the list first, so the saved objectives match what is
            // shown.
            LevelBuilderObjectives.instance.SyncFromUi();

			// While no objective is on, random objectives are generated, so every saved level has
			// at least one.
			while (!HaveAnyObjective())
			{
				RandomLevelGenerater.instance.SetRandomObjectives();
				LevelBuilderObjectives.instance.SyncFromUi();
			}


			int levelToSave = 0;
            try
            {
                  // Level text that is not a number returns without saving. Numbers above 10000
                  // are also not saved.
                  levelToSave = int.Parse(LevelInputField.text);

			}
			catch
            {
                  return;
            }


            if ( levelToSave > 10000)
            {      
                  return;
            }
            

            // The default folder is used when neither CreateRaw nor BCS is set.
            String destinationDirectory = Application.dataPath + "/JsonMatchThreeA/";

            if (CreateRaw)
                  destinationDirectory = Application.dataPath + "/MatchThree/Resources/raw/";

            if (BCS)
                  destinationDirectory = Application.dataPath + "/MatchThree/Resources/botcompleted/sorted/saved/";

            JSONClass JsonData = new JSONClass();

            // templateIndex is stored under "tm".
            JsonData["tm"] = templateIndex.ToString();
			JsonData["board"] = ConvertBoardToTileDataJson();
            JsonData["objs"] = ConvertObjectivesToJson();
            JsonData["rules"] = rulesFromUi();


            SaveAndReadFromFile.instance.WritingToFile(levelToSave.ToString(), JsonData.ToString(), destinationDirectory);

      }

      public void LoadLevel()
      {
            int levelToLoad = 0;
            // An empty level field returns before any file is read.
            if (LevelInputField.text.Length > 0)
            {
                  levelToLoad = int.Parse(LevelInputField.text);
            }
            else
            {
                  return;
            }


            String sourceDirectory = Application.dataPath + "/JsonMatchThreeA/";

            if (CreateRaw)
                  sourceDirectory = Application.dataPath + "/MatchThree/Resources/raw/";

            // With BCS set, this reads sorted/, while SaveLevel and PlayLevel use sorted/saved/.
            // Loading a bot level and then saving it therefore puts the edited copy beside the
            // original.
            if (BCS)
                  sourceDirectory = Application.dataPath + "/MatchThree/Resources/botcompleted/sorted/";

            string json =  SaveAndReadFromFile.ReadFile(levelToLoad, sourceDirectory);

            if (json == "null")
            {
                  return;
            }

            JSONClass levelData = JSONNode.Parse(json).AsObject;


            // Board and rules are applied first, then the objectives list is replaced, and
            // SyncUiFromList pushes that list to the UI.
            ConvertJsonToTileData(levelData["board"].AsObject);
			rulesUiFromJson(levelData["rules"].AsObject);

            LevelBuilderObjectives.instance.ObjectivesDataList = ConvertJsonToObjectives(levelData["objs"].AsObject);


			LevelBuilderObjectives.instance.SyncUiFromList();

			// Level numbers above 10000 have both color-type fields set to "0".
			if (levelToLoad > 10000)
			{
				LevelBuilderObjectives.instance.CollectColorTypesCount.text = "0";
				LevelBuilderObjectives.instance.CollectColorTypesInput.text = "0";

			}

			// Must run after rulesUiFromJson, because it overwrites the loaded moves and score.
			// Moves become the bot's minimum rounded down to an even number (23 gives 22, 24 stays
			// 24), and the score becomes the bot's minimum score.
			if (BCS == true)
            {

                  MovesInputField.text = ((int.Parse(levelData["bd"]["minm"].Value) / 2) * 2).ToString();

                  ScoreInputField.text = levelData["bd"]["mins"].Value;
            }

      }

      /// <summary>
      /// Chooses the folder as LoadLevel does, except that BCS reads sorted/saved/. It sets the
      /// GameHandler static fields, then loads the game scene.
      /// </summary>
      public void PlayLevel()
      {
            int levelToLoad = 0;
            if (LevelInputField.text.Length > 0)
            {
                  levelToLoad = int.Parse(LevelInputField.text);
            }
            else
            {
                  return;
            }


            String sourceDirectory = Application.dataPath + "/JsonMatchThreeA/";

            if (CreateRaw)
                  sourceDirectory = Application.dataPath + "/MatchThree/Resources/raw/";

            if (BCS)
                  sourceDirectory = Application.dataPath + "/MatchThree/Resources/botcompleted/sorted/saved/";


            string json = SaveAndReadFromFile.ReadFile(levelToLoad, sourceDirectory);

            if (json == "null")
            {
                  return;
            }



            JSONClass levelToPlay = JSONNode.Parse(json).AsObject;

            GameHandler.LevelJson = levelToPlay;
            GameHandler.LevelNumber = levelToLoad;

            SceneManager.LoadScene("MatchThreeGame");
      }

      /// <summary>
      /// Plays levels from BotLevelStart up to, but not including, BotLevelStart + BotLevelCount; a
      /// start of 10 with a count of 5 plays 10 to 14. PlayLevelRaw always reads from raw/,
      /// whatever CreateRaw and BCS are set to.
      /// </summary>
      public void StartBotPlay()
      {
            BotTester.instance.Activate = true;
            BotTester.instance.CurrentLevel = BotLevelStart;
            BotTester.instance.MaxLevel = BotLevelStart + BotLevelCount;
            BotTester.instance.PlayLevelRaw();
      }

      /// <summary>
      /// The index is a PlayObjectType as an integer and is applied to every selected cell. If
      /// nothing is selected, nothing changes.
      /// </summary>
      public void SetCellMainTypeOnClick(int index)
      {
            foreach (var cell in LevelBuilderInput.instance.SelectedCells)
            {
                  cell.SetMainType(index);
            }
      }

      public void SetCellSubTypeOnClick(int index)
      {
            foreach (var cell in LevelBuilderInput.instance.SelectedCells)
            {
                  cell.SetSubType(index);
            }
      }


}//end of class
} // end of namespace
