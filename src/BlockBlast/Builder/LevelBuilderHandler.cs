/*
 * Runs a level editor scene. It builds a sizeX by sizeY grid of cell objects under a UI panel, and
 * converts the grid, the objective list and three rule fields to one JSON object and back. Saving
 * and loading go through SaveAndReadFromFile in a JsonBlockBlast folder under the data path, keyed
 * by the level number typed in LevelInputField. A saved level holds the keys "tm", "board", "objs"
 * and "rules". Playing passes the parsed JSON to GameHandler statics and loads the game scene. The
 * static converters reach the grid through the instance set in Awake, so they work only after
 * Awake has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace BlockBlast.Builder
{

    public class LevelBuilderHandler : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake; the static converters read the grid through it.
        /// </summary>
        public static LevelBuilderHandler instance;
        /// <summary>
        /// Filled in x-major order, so cell (x, y) sits at index x * sizeY + y; on a 9 by 9 grid,
        /// cell (2, 3) is at 21. Saved board keys follow this order.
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
        /// When set, LoadLevel overwrites moves and score with the values stored under "bd".
        /// </summary>
        public bool BCS;

        public bool CreateRaw;
        public int RawStart;
        public int RawCount;

        public int BotLevelStart;
        public int BotLevelCount;

        [Range(4, 13)]
        public int sizeX = 9;
        [Range(4, 13)]
        public int sizeY = 9;

        /// <summary>
        /// Side length of one square cell: the panel width divided by sizeX.
        /// </summary>
        float BallRadius;

        Vector3 WorldSize;

        /// <summary>
        /// Score text from the previous rulesFromUi call, compared against the next one.
        /// </summary>
        private string lastScore;
        private void Awake()
        {
            instance = this;
            // The grid is built here, so cells exist before any load or save.
            Create();
        }

        public void Create()
        {
            WorldSize = CellsParent.GetComponent<RectTransform>().sizeDelta;
            // Cells are sized from the panel width alone. With a 900-wide panel and sizeX 9, each
            // cell is 100 units square, and the height does not change this.
            BallRadius = WorldSize.x / sizeX;
            // The prefab itself is resized, so every instance created afterwards takes this size.
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(BallRadius, BallRadius);

            CreateGrid(sizeX, sizeY);
        }

        private void CreateGrid(int sizeX, int sizeY)
        {
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    AllCells.Add(null);

                    GameObject go = Instantiate(prefab);
                    // Passing false keeps local layout instead of world position, so the
                    // localPosition set below is relative to the panel.
                    go.transform.SetParent(CellsParent, false);

                    LevelBuilderCell cell = go.GetComponent<LevelBuilderCell>();

                    cell.SetIndexes(x, y);

                    AllCells[AllCells.Count - 1] = cell;

                    go.transform.localPosition = GetBrickFirstPosition(x, y);
                    go.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Returns the centre of cell (x, y) with the panel centre at the origin: with width 900
        /// and radius 100, x 0 gives -450 + 50 = -400. y uses the panel height but the width-based
        /// size, so rows fill the height only when the panel proportions match sizeY.
        /// </summary>
        private Vector3 GetBrickFirstPosition(float x, float y)
        {
            float xPos = BallRadius * x - WorldSize.x * 0.5f + BallRadius * 0.5f;
            float yPos = BallRadius * y - WorldSize.y * 0.5f + BallRadius * 0.5f;
            return new Vector3(xPos, yPos, 0);
        }

        /// <summary>
        /// Writes each objective as a child keyed by its list index, with IsOn as "0" or "1" and
        /// enum fields as their integer values.
        /// </summary>
        public static JSONClass ConvertObjectivesToJson()
        {
            JSONClass json = new JSONClass();

            List<ObjectiveData> ObjectivesList = LevelBuilderObjectives.instance.ObjectivesDataList;

            for (int i = 0; i < ObjectivesList.Count; i++)
            {
                JSONClass child = new JSONClass();
                child["IsOn"] = ObjectivesList[i].IsOn == false ? "0" : "1";
                child["ObjectiveType"] = ((int)ObjectivesList[i].ObjectiveType).ToString();
                child["mainType"] = ((int)ObjectivesList[i].mainType).ToString();
                child["subType"] = ((int)ObjectivesList[i].subType).ToString();
                child["TotalCount"] = ObjectivesList[i].TotalCount.ToString();

                child["TotalTypes"] = ObjectivesList[i].TotalTypes.ToString();

                json.Add(i.ToString(), child);
            }

            return json;
        }

        /// <summary>
        /// Parsing is left to GameHandler's level objective reader.
        /// </summary>
        public static List<ObjectiveData> ConvertJsonToObjectives(JSONClass json)
        {
            return GameHandler.GetObjectivesDataFromLevelJson(json);
        }

        /// <summary>
        /// Keys run from 0 to AllCells.Count - 1 in grid order. Each entry stores X, Y, the main
        /// type M and the sub type S as strings.
        /// </summary>
        public static JSONClass ConvertBoardToTileDataJson()
        {
            JSONClass json = new JSONClass();

            for (int i = 0; i < instance.AllCells.Count; i++)
            {
                JSONClass child = new JSONClass();

                child["X"] = instance.AllCells[i].IndexX.ToString();
                child["Y"] = instance.AllCells[i].IndexY.ToString();
                child["M"] = instance.AllCells[i].MainType.ToString();
                child["S"] = instance.AllCells[i].SubType.ToString();
                json.Add(i.ToString(), child);
            }

            return json;
        }
        /// <summary>
        /// Cells are matched by X and Y, not by key. An entry with no matching cell is ignored, and
        /// a cell with no entry keeps its current type. An entry with no sub type S, as in the
        /// shipped levels, clears the cell's. Every entry scans the whole grid.
        /// </summary>
        public static void ConvertJsonToTileData(JSONClass json)
        {
            for (int i = 0; i < json.Count; i++)
            {
                int X = int.Parse(json[i]["X"]);
                int Y = int.Parse(json[i]["Y"]);
                int M = int.Parse(json[i]["M"]);
                int S = json[i]["S"] != null ? int.Parse(json[i]["S"]) : 0;

                for (int j = 0; j < instance.AllCells.Count; j++)
                {
                    if (instance.AllCells[j].IndexX == X && instance.AllCells[j].IndexY == Y)
                    {
                        instance.AllCells[j].MainType = M;
                        instance.AllCells[j].SubType = S;
                        instance.AllCells[j].SetGraphics();
                    }
                }
            }
        }

        /// <summary>
        /// Rule values are copied as raw text with no checks. When the score equals the score from
        /// the previous call, the level field text is logged as an error; then the score is
        /// remembered.
        /// </summary>
        JSONClass rulesFromUi()
        {
            JSONClass Rules = new JSONClass();
            Rules["score"] = ScoreInputField.text;
            Rules["colors"] = ColorsInputField.text;
            Rules["moves"] = MovesInputField.text;
            if (ScoreInputField.text == lastScore)
                Debug.LogError(LevelInputField.text);
            lastScore = ScoreInputField.text;
            return Rules;
        }
        /// <summary>
        /// Counterpart of rulesFromUi, filling the three fields from a "rules" object.
        /// </summary>
        void rulesUiFromJson(JSONClass json)
        {
            ScoreInputField.text = json["score"];
            ColorsInputField.text = json["colors"];
            MovesInputField.text = json["moves"];
        }

        /// <summary>
        /// Returns true as soon as any one objective is switched on.
        /// </summary>
        bool HaveAnyObjective()
        {
            for (int i = 0; i < LevelBuilderObjectives.instance.ObjectivesDataList.Count; i++)
                if (LevelBuilderObjectives.instance.ObjectivesDataList[i].IsOn)
                    return true;
            return false;
        }
        public void CreateRawLevels()
        {
            StartCoroutine(CreateRawLevelsC());
        }
        /// <summary>
        /// Walks levels 1 to 203. It loads each one, yields one frame, then saves it back, so every
        /// file is rewritten with tm 0 through SaveLevel.
        /// </summary>
        IEnumerator CreateRawLevelsC()
        {
            for (int i = 1; i <= 203; i++)
            {
                LevelInputField.text = i.ToString();
                LoadLevel();
                yield return null;
                SaveLevel();
            }
        }
        public void SaveLevel(int templateIndex = 0)
        {
            // Objective data is pulled from the UI first, so the check below sees the current
            // toggles.
            LevelBuilderObjectives.instance.SyncFromUi();

            // While no objective is on, random objectives are drawn and synced, until at least one
            // is on.
            while (!HaveAnyObjective())
            {
                RandomLevelGenerater.instance.SetRandomObjectives();
                LevelBuilderObjectives.instance.SyncFromUi();
            }

            int writeIndex = 0;

            try
            {
                // A non-numeric level number ends the save without writing anything.
                writeIndex = int.Parse(LevelInputField.text);
            }

            catch
            {
                return;
            }

            string path = Application.dataPath + "/JsonBlockBlast/";

            JSONClass json = new JSONClass();

            json["tm"] = templateIndex.ToString();

            json["board"] = ConvertBoardToTileDataJson();

            json["objs"] = ConvertObjectivesToJson();

            json["rules"] = rulesFromUi();

            // The level number becomes the file name.
            SaveAndReadFromFile.instance.WritingToFile(writeIndex.ToString(), json.ToString(), path);
        }
        public void LoadLevel()
        {
            int Index = 0;

            // An empty field ends the load; a non-numeric one makes int.Parse throw.
            if (LevelInputField.text.Length > 0)
                Index = int.Parse(LevelInputField.text);
            
            else
                return;

            string path = Application.dataPath + "/JsonBlockBlast/";

            string jsonString = SaveAndReadFromFile.ReadFile(Index, path);

            // A read result equal to the text "null" stops the load and leaves the grid unchanged.
            if (jsonString == "null")
                return;

            JSONClass json = JSON.Parse(jsonString).AsObject;
           
            // The board is applied first, then the rules. The objective list is then replaced
            // outright and the objective UI is rebuilt from it.
            ConvertJsonToTileData(json["board"].AsObject);

            rulesUiFromJson(json["rules"].AsObject);

            LevelBuilderObjectives.instance.ObjectivesDataList = ConvertJsonToObjectives(json["objs"].AsObject);

            LevelBuilderObjectives.instance.SyncUiFromList();


            // Takes moves and score from the level's "bd" data, where the bot has written it (the
            // editor's own saves have none). Moves are rounded down to an even number, e.g. minm 7
            // gives 6.
            if (BCS == true && json["bd"] != null)
            {
                MovesInputField.text = ((int.Parse(json["bd"]["minm"].Value) / 2) * 2).ToString();
                ScoreInputField.text = json["bd"]["mins"].Value;
            }
        }

        /// <summary>
        /// Uses the same file lookup as LoadLevel, but the JSON goes straight to the game through
        /// GameHandler statics, and the editor grid is neither read nor changed.
        /// </summary>
        public void PlayLevel()
        {
            int Index = 0;

            if (LevelInputField.text.Length > 0)
                Index = int.Parse(LevelInputField.text);
            
            else
                return;

            string path = Application.dataPath + "/JsonBlockBlast/";

            string jsonString = SaveAndReadFromFile.ReadFile(Index, path);

            if (jsonString == "null")
                return;

            JSONClass json = JSON.Parse(jsonString).AsObject;

            GameHandler.LevelJson = json;
            GameHandler.LevelNumber = Index;
            // The statics set above carry the level into the newly loaded scene.
            SceneManager.LoadScene("BlockBlastGame");
        }

        /// <summary>
        /// Sets BotTester's range from the two fields and starts it. For example, a start of 10 and
        /// a count of 5 set CurrentLevel to 10 and MaxLevel to 15.
        /// </summary>
        public void StartBotPlay()
        {
            BotTester.instance.Activate = true;
            BotTester.instance.CurrentLevel = BotLevelStart;
            BotTester.instance.MaxLevel = BotLevelStart + BotLevelCount;
            BotTester.instance.PlayLevelRaw();
        }
        /// <summary>
        /// Applies the clicked main type index to every cell currently selected through
        /// LevelBuilderInput.
        /// </summary>
        public void SetCellMainTypeOnClick(int index)
        {
            foreach (LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells)
            {
                cell.SetMainType(index);
            }
        }
        /// <summary>
        /// Applies the clicked sub type index to every selected cell, in the same way as the main
        /// type.
        /// </summary>
        public void SetCellSubTypeOnClick(int index)
        {
            foreach (LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells)
            {
                cell.SetSubType(index);
            }
        }
    }
}
