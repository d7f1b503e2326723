/*
 * Automates playtesting. Once Activate is set, it plays each level from CurrentLevel up to
 * MaxLevel by itself, picks moves from the game's hint groups, replays each level RetryTimes times
 * and writes the move and score statistics into the level's JSON. LevelStarted subscribes to the
 * game handler's OnCanClick and OnGameOver events. OnCanClick drives PlayMove, and OnGameOver
 * records the run, then either replays the level or advances and reloads the scene through
 * PlayLevelRaw. The object survives scene loads, so its counters carry over between runs, and
 * Update exposes inspector toggles that run batch jobs over saved level files.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BlockBlast
{
    public class BotTester : MonoBehaviour
    {
        /// <summary>
        /// Number of runs per level before its statistics are logged and saved.
        /// OnFinishPlayLevelWithRetry averages by dividing by 10, which matches this value.
        /// </summary>
        private const int RetryTimes = 10;

        /// <summary>
        /// Set in Awake; IsActive and other code reach the bot through this static reference.
        /// </summary>
        public static BotTester instance;

        public int CurrentLevel;

        public int MaxLevel;

        /// <summary>
        /// Set when a run ends, so late OnCanClick or repeated OnGameOver calls are ignored until
        /// LevelStarted clears it.
        /// </summary>
        private bool finish;

        public bool Activate;
        
        /// <summary>
        /// Moves made in the current run. The fields from MinMoves to TotalScore accumulate across
        /// the runs of one level and are reset after its last run.
        /// </summary>
        private int MovesUsed;

        private int MinMoves;

        private int MaxMoves;

        private int TotalMoves;

        private int MinScore;

        private int MaxScore;

        private int TotalScore;

        /// <summary>
        /// Runs left for the current level; counts down from RetryTimes to 0.
        /// </summary>
        private int Retry;

        /// <summary>
        /// These four flags act as inspector buttons: Update runs the matching job once and clears
        /// the flag.
        /// </summary>
        public bool moveLevels ;

        public bool sortLevels ;

        public bool sortSavedLevels ;

        public bool randomMissles ;


        void Awake()
        {
            instance = this;
            // Keeps the bot and its counters alive across the scene reloads that PlayLevelRaw
            // triggers.
            DontDestroyOnLoad(gameObject);
            Retry = RetryTimes;
            // Minimums start high so that the first run's values replace them in
            // CalculateDataOnEnd.
            MinMoves = 10000;
            MaxMoves = 0;
            MinScore = 10000000;
            MaxScore = 0;
        }

        public static bool IsActive()
        {
            return instance != null && instance.Activate;
        }

        public void LevelStarted()
        {
            if (!Activate)
            {
                return;
            }

            // Runs the game at 99x speed and removes the fall and spacing delays so that runs
            // finish quickly.
            Time.timeScale = 99;
            GameHandler.instance.MoveDownSpeed = 0;
            GameHandler.instance.DistanceDelay = 0;
            finish = false;
            // OnGameOver removes these subscriptions when the run ends.
            GameHandler.instance.OnCanClick += OnCanClick;
            GameHandler.instance.OnGameOver += OnGameOver;
            MovesUsed = 0;
        }

        void OnCanClick()
        {
            if (finish)
            {
                return;
            }

            // Caps the move limit at 50 for bot runs; it is checked each time the game allows a
            // click.
            if (GameHandler.instance.MaxMoves > 50)
            {
                GameHandler.instance.MaxMoves = 50;

            }

            PlayMove();
        }

        /// <summary>
        /// Chooses and plays one move. Hint groups are sorted largest first, and each pending
        /// objective kind (color, key, jelly, box, ice) gets a candidate group. Booster groups are
        /// collected and sorted too, and an objective candidate wins unless the largest booster
        /// group has more than one tile.
        /// </summary>
        private void PlayMove()
        {
            List<List<Tile>> allHints = GameHandler.instance.GetAllHints();
            // Counted before choosing, so a move is recorded even when no hint ends up selected.
            MovesUsed++;

            //sortdecending
            if (allHints.Count > 1)
            {
                bool swapped = true;
                // Bubble sort, descending by group size, sweeping from the end. For example, sizes
                // [2,5,3] become [5,2,3] after one pass and [5,3,2] after the next; a pass with no
                // swap ends the loop.
                while (swapped)
                {
                    swapped = false;
                    for (int index = allHints.Count - 1; index >= 1; index--)
                    {
                        List<Tile> select = allHints[index];
                        List<Tile> prev = allHints[index - 1];
                        if (select.Count > prev.Count)
                        {
                            allHints[index - 1] = select;
                            allHints[index] = prev;
                            swapped = true;
                        }
                    }
                }
            }
            
            List<PlayObject.PlayObjectColor> colororders = new List<PlayObject.PlayObjectColor>();
            bool key = false;
            bool jelly = false;
            bool box = false;
            bool ice = false;
            // Gathers only objectives not yet completed: the colors still to collect go into a
            // list, and the other kinds become flags.
            for (int index = LevelObjectives.instance.AnalizedObjectives.Count - 1; index >= 0; index--)
            {
                ObjectiveCalculater ana = LevelObjectives.instance.AnalizedObjectives[index];
                if (ana.IsCompleted())
                {
                    continue;
                }

                if (ana.ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    colororders.Add(ana.SubType);
                }

                if (ana.ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    key = true;
                }

                if (ana.ObjectiveType == GameHandler.LevelObjective.CollectJelly)
                {
                    jelly = true;
                }
                if (ana.ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    box = true;
                }
                if (ana.ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    ice = true;
                }
            }
            List<Tile> useColorOrder = null;
            List<Tile> usekey = null;
            List<Tile> useJelly = null;
            List<Tile> useBox = null;
            List<Tile> useIce = null;
            List<List<Tile>>  boosterhint=new List<List<Tile>>();
            // For each objective kind, keeps the first group with a matching tile, which is the
            // largest such group because of the sort.
            for (int hintIndex = 0; hintIndex < allHints.Count; hintIndex++)
            {
                // A group counts as a booster hint when its first tile holds a boost object.
                if (allHints[hintIndex][0].GetMainObject().IsBoost())
                {
                    boosterhint.Add(allHints[hintIndex]);
                }
                for (int tileindex = 0; tileindex < allHints[hintIndex].Count; tileindex++)
                {
                    if (key && usekey == null && allHints[hintIndex][tileindex].IsUnderKey())
                    {
                        usekey = allHints[hintIndex];
                    }
                    if (colororders.Count > 0 && useColorOrder == null && allHints[hintIndex][tileindex].GetMainObject() != null &&
                        colororders.Contains(allHints[hintIndex][tileindex].GetMainObject().SubType))
                    {
                        useColorOrder = allHints[hintIndex];
                    }

                    if (jelly && useJelly == null && (allHints[hintIndex][tileindex].IsContainJelly()))
                    {
                        useJelly = allHints[hintIndex];
                    }
                    if (box && useBox == null && (allHints[hintIndex][tileindex].IsNextToBox()))
                    {
                        useBox = allHints[hintIndex];
                    }
                    if (ice && useIce == null && (allHints[hintIndex][tileindex].IsNextToIce()))
                    {
                        useIce = allHints[hintIndex];
                    }


                }
             }

            //sort booster
            List<List<Tile>> sortedbooster = new List<List<Tile>>();
            // Candidate groups for pending objectives. One is later picked at random, with each
            // kind equally likely.
            if (useColorOrder != null)
            {
                sortedbooster.Add(useColorOrder); 
            }
            if (usekey != null)
            {
                sortedbooster.Add(usekey);
            }
            if (useJelly != null)
            {
                sortedbooster.Add(useJelly);
            }
            if (useBox != null)
            {
                sortedbooster.Add(useBox);
            }
            if (useIce != null)
            {
                sortedbooster.Add(useIce);
            }

            // Same descending sort, so boosterhint[0] is the largest booster group.
            if (boosterhint.Count > 1)
            {
                bool swapped = true;
                while (swapped)
                {
                    swapped = false;
                    for (int index = boosterhint.Count - 1; index >= 1; index--)
                    {
                        List<Tile> select = boosterhint[index];
                        List<Tile> prev = boosterhint[index - 1];
                        if (select.Count > prev.Count)
                        {
                            boosterhint[index - 1] = select;
                            boosterhint[index] = prev;
                            swapped = true;
                        }
                    }
                }
            }
            
            List<Tile> selctHint = null;
            if (sortedbooster.Count > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, sortedbooster.Count);
                selctHint = sortedbooster[randomIndex];
            }

            //use boosterss
            bool usebooster = false;
            List<Tile> selctboosterHint = null;
            if (boosterhint.Count > 0)
            {
                // Boosters are used on a coin flip, or always when the largest booster group has
                // more than one tile. In that case the objective choice is dropped, so that
                // booster group is played.
                usebooster = UnityEngine.Random.Range(0, 2) == 0 ||
                             boosterhint[0].Count > 1;
                if (boosterhint[0].Count > 1)
                {
                    selctHint = null;
                }
            }

            
            
            if (usebooster)
            {
                int randomIndex = UnityEngine.Random.Range(0, boosterhint.Count);
                // A multi-tile booster group is always taken; otherwise a random booster group is
                // chosen.
                selctboosterHint = boosterhint[0].Count > 1 ? boosterhint[0] : boosterhint[randomIndex];
            }
            else
            {
                // With no booster hints, Range(0, 0) returns 0, so allHints[0], the largest group,
                // is chosen either way.
                int index = UnityEngine.Random.Range(0, boosterhint.Count);
                bool randombetweenfull = UnityEngine.Random.Range(0, 2) == 0;
                selctboosterHint = randombetweenfull ? allHints[0] : allHints[index];
            }
            // An objective candidate, if still set, overrides the booster or size-based choice.
            if (selctHint!=null)
            {
                selctboosterHint = selctHint;
            }

            if (selctboosterHint!=null)
            {
                // The move runs as a coroutine on the game handler; the bot acts again when
                // OnCanClick next fires.
                GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(selctboosterHint, false));
            }else
            {
                Debug.Log("bot selection is null");
            }
        }

        /// <summary>
        /// Handles the end of one run. It records the run's statistics and uses up one retry; after
        /// the last retry it logs and saves the level's figures and advances. The same or next
        /// level is then reloaded until MaxLevel is reached.
        /// </summary>
        void OnGameOver(bool win)
        {
            if (finish)
            {
                return;
            }
            
            finish = true;
            
            // Unsubscribes before the scene reload so that the handlers registered in LevelStarted
            // are not called again for this run.
            GameHandler.instance.OnCanClick -= OnCanClick;
            GameHandler.instance.OnGameOver -= OnGameOver;
            CalculateDataOnEnd(CurrentLevel);
            Retry--;

            if (Retry == 0)
            {
                OnFinishPlayLevelWithRetry();
                // Advanced only after saving, because AddBotData reads CurrentLevel to pick the
                // file.
                CurrentLevel++;
            }

            if (CurrentLevel < MaxLevel)
            {
                PlayLevelRaw();
            }else
            {
                Debug.Log("bot finish");
            }
        } 

        /// <summary>
        /// Loads level CurrentLevel from the raw folder into GameHandler's static level data and
        /// reloads the game scene. A "null" text from ReadFile means there is no file, and the bot
        /// stops there.
        /// </summary>
        public void PlayLevelRaw()
        {
            int levelNo = CurrentLevel;
            string path = Application.dataPath + "/BlockBlast/Resources/raw/";
            string jsonText = SaveAndReadFromFile.ReadFile(levelNo, path);
            if (jsonText=="null")
            {
                 return;
            }
            JSONClass levelJson = JSON.Parse(jsonText).AsObject;
            GameHandler.LevelJson = levelJson;
            GameHandler.LevelNumber = levelNo ;
            SceneManager.LoadScene("BlockBlastGame");
         } 

        void CalculateDataOnEnd(int level)
        {
            // Running minimum, maximum and total of moves and score over the runs of the current
            // level.
            MaxMoves = MovesUsed <= MaxMoves ? MaxMoves : MovesUsed;
            MinMoves = MovesUsed >= MinMoves ? MinMoves : MovesUsed;
            TotalMoves += MovesUsed;

            int score = GameHandler.instance.ScoreMade;
            MaxScore = score <= MaxScore ? MaxScore : score;
            MinScore = score >= MinScore ? MinScore : score;
            TotalScore += score;
        }

        void OnFinishPlayLevelWithRetry()
        {
            // Totals span the RetryTimes runs. For example, 10 runs totalling 257 moves average
            // (int)25.7 = 25.
            int AvragedMoves = (int) (TotalMoves / 10f);
            int AvragedScore = (int) (TotalScore / 10f);
            Debug.Log("level " + CurrentLevel + " min " + MinMoves + " max " + MaxMoves + " avrg " + AvragedMoves + " - min " +
                      MinScore + " max " + MaxScore + " avrg " + AvragedScore);
            AddBotData(MinScore,MaxScore,AvragedScore,MinMoves,MaxMoves,AvragedMoves);

            // Resets for the next level so that its first run sets new minimum and maximum values.
            MinScore = 100000000;
            MaxScore = 0;
            TotalScore = 0;
            MinMoves = 10000;
            MaxMoves = 0;
            TotalMoves = 0;
            Retry = RetryTimes;
        }

        /// <summary>
        /// Re-reads the raw level file, attaches the statistics as a "bd" object of string values,
        /// and writes the result under the same level number to the processed folder. CopyWonLevels
        /// later reads bd/minm back from there.
        /// </summary>
        public void AddBotData(int minscore,int maxscore,int avragescore,int minmoves,int maxmoves,int avragemoves)
        {
            int levelNo = CurrentLevel ;
            string path = Application.dataPath + "/BlockBlast/Resources/raw/";
            string jsonText = SaveAndReadFromFile.ReadFile(levelNo, path);
            if (jsonText=="null")
            {
                return;
            }
            JSONClass levelJson = JSON.Parse(jsonText).AsObject;
            
            JSONClass botdata = new JSONClass();

            botdata["minm"] = minmoves.ToString();
            botdata["maxm"] = maxmoves.ToString();
            botdata["avm"] = avragemoves.ToString();
            botdata["mins"] = minscore.ToString();
            botdata["maxs"] = maxscore.ToString();
            botdata["avs"] = avragescore.ToString();

            levelJson["bd"] = botdata;
            
            string savePath = Application.dataPath + "/BlockBlast/Resources/prosseced/";
            SaveAndReadFromFile.instance.WritingToFile(levelNo.ToString(), levelJson.ToString(),savePath);
            
        }
    
        public void Update()
        {
            // Each toggle is cleared before its job runs, so the job runs once each time the box
            // is ticked.
            if (moveLevels)
            {
                moveLevels = false;
                CopyWonLevels();
            }
            if (sortLevels)
            {
                sortLevels = false;
                SortLevels();
            }
            if (sortSavedLevels)
            {
                sortSavedLevels = false;
                SortSavedLevels();
            }

            if (randomMissles)
            {
                randomMissles = false;
                RandomMissles();
            }
        }

        /// <summary>
        /// Gives each Normal board object a one-in-four chance of becoming the Horizontal or
        /// Vertical type, chosen 50/50.
        /// </summary>
        public void RandomMissles()
        {
            for (int indexX = 0; indexX < Board.MaxBoardCells; indexX++)
            {
                for (int indexY = 0; indexY < Board.MaxBoardCells; indexY++)
                {
                    Tile T = Board.instance.BoardTiles[indexX][indexY];
                    if (T.GetMainObject() != null &&
                        T.GetMainObject().MainType == PlayObject.PlayObjectType.Normal &&
                        UnityEngine.Random.Range(0, 4) == 0)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                           T.GetMainObject().ChangeType(PlayObject.PlayObjectType.Horizontal, new CounterByReferance() ,0,  PlayObject.PlayObjectColor.Non);                       
                        else
                            T.GetMainObject().ChangeType(PlayObject.PlayObjectType.Vertical, new CounterByReferance() ,0,  PlayObject.PlayObjectColor.Non);
                    }
                }
            }
        }

        /// <summary>
        /// Scans processed levels 0 to 1999 and copies those whose minimum bot moves lie between 13
        /// and 44 inclusive into botcompleted. For example, a level with minm 12 or 45 is skipped.
        /// </summary>
        public void CopyWonLevels()
        {
            for (int level = 0; level < 2000; level++)
            {
                int levelNo = level;
                string path = Application.dataPath + "/BlockBlast/Resources/prosseced/";
                string jsonText = SaveAndReadFromFile.ReadFile(levelNo, path, false);
                if (jsonText=="null")
                {
                     continue;
                }
                JSONClass levelJson = JSON.Parse(jsonText).AsObject;

                int minM = int.Parse(levelJson["bd"]["minm"]);
                bool shouldw = minM < 45 && minM > 12;
                if (shouldw)
                {
                    string savePath = Application.dataPath + "/BlockBlast/Resources/botcompleted/";
                    SaveAndReadFromFile.instance.WritingToFile(levelNo.ToString(), levelJson.ToString(),savePath);
                }
               
             }
 
        }

        /// <summary>
        /// Renumbers the botcompleted files into the sorted folder with consecutive names from 1,
        /// keeping their order. For example, files 3, 7 and 9 become 1, 2 and 3.
        /// </summary>
        public void SortLevels()
        {
            int saveIndex = 1 ;
            for (int level = 0; level < 2000; level++)
            {
                int levelNo = level;
                string path = Application.dataPath + "/BlockBlast/Resources/botcompleted/";
                string jsonText = SaveAndReadFromFile.ReadFile(levelNo, path, false);
                if (jsonText=="null")
                {
                    continue;
                }
                JSONClass levelJson = JSON.Parse(jsonText).AsObject;
 
                string savePath = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/";
                SaveAndReadFromFile.instance.WritingToFile(saveIndex.ToString(), levelJson.ToString(),savePath);
                saveIndex++;
               
            }
        }

        /// <summary>
        /// Gathers levels 0 to 499 from each of the folders aaa1 to aaa5, then writes them to the
        /// sort folder in random order, numbered from 31 upward.
        /// </summary>
        public void SortSavedLevels()
        {
            List<JSONClass> result = new List<JSONClass>();
            
            for (int index = 1; index <= 5; index++)
            {
                for (int level = 0; level < 500; level++)
                {
                    string path = Application.dataPath + "/BlockBlast/Resources/readyforreview/aaa"+index+"/";
                    string jsonText = SaveAndReadFromFile.ReadFile(level, path, false);
                    if (jsonText=="null")
                    {
                        continue;
                    }
                    JSONClass levelJson = JSON.Parse(jsonText).AsObject;
                    result.Add(levelJson);
                                       
                }
            }

            int saveIndex = 31;
            while (result.Count >0)
            {
                // Picking and removing a random entry each time shuffles the levels without
                // repeats; the loop ends when the list is empty.
                int random = UnityEngine.Random.Range(0, result.Count);
                JSONClass levelJson = result[random];
                result.RemoveAt(random);
                    
                string savePath = Application.dataPath + "/BlockBlast/Resources/readyforreview/sort/";
                SaveAndReadFromFile.instance.WritingToFile(saveIndex.ToString(), levelJson.ToString(),savePath);
                saveIndex++;
            }
        }
    }
}
