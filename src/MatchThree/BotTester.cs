/*
 * Runs automated playtests of match-three levels and then processes the level files those runs
 * produce. LevelBuilderHandler.StartBotPlay sets Activate and a level range, then calls
 * PlayLevelRaw, which hands a raw level JSON to the game scene. LevelStarted subscribes to the
 * game's OnCanClick and OnGameOver events; OnCanClick counts moves, and each game over adds that
 * play's moves and score to running minimum, maximum and total counters. Each level is played
 * RetryTimes times, its statistics are written into a copy of the level JSON, and the next level
 * starts. Inspector flags polled in Update start one-off batch jobs that filter, renumber or
 * shuffle level files between folders.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace MatchThree
{
      public class BotTester : MonoBehaviour
      {
            /// <summary>
            /// Number of plays per level. Retry counts down from it, and it is also the divisor for
            /// the averages.
            /// </summary>
            private const int RetryTimes = 10;

            /// <summary>
            /// Set in Awake. IsActive and LevelBuilderHandler.StartBotPlay reach the tester through
            /// this field.
            /// </summary>
            public static BotTester instance;

            /// <summary>
            /// CurrentLevel advances only after RetryTimes plays. Play stops once it reaches
            /// MaxLevel, so MaxLevel itself is never played.
            /// </summary>
            public int CurrentLevel;
            public int MaxLevel;

            /// <summary>
            /// Set at the first game over of a play so that any later OnCanClick or OnGameOver call
            /// in that play is ignored. LevelStarted clears it.
            /// </summary>
            private bool finish;
            public bool Activate;

            /// <summary>
            /// Number of OnCanClick calls in the current play. LevelStarted resets it.
            /// </summary>
            private int MovesUsed;

            /// <summary>
            /// Running minimum, maximum and sum of moves over the plays of one level. They are
            /// reset after that level's statistics are written.
            /// </summary>
            private int MinMoves;
            private int MaxMoves;
            private int TotalMoves;

            /// <summary>
            /// Running minimum, maximum and sum of GameHandler.instance.ScoreMade, kept the same
            /// way as the move counters.
            /// </summary>
            private int MinScore;
            private int MaxScore;
            private int TotalScore;

            /// <summary>
            /// Plays left for the current level.
            /// </summary>
            private int Retry;


            /// <summary>
            /// Inspector toggles that Update polls to start the batch jobs below.
            /// </summary>
            public bool moveLevels;
            public bool sortLevels;
            public bool sortSavedLevels;
            public bool randomMissles;

            // Use this for initialization
            void Awake()
            {
                  instance = this;

                  // DontDestroyOnLoad keeps this object, with its counters and level range, alive
                  // across the SceneManager.LoadScene call that starts each play.
                  DontDestroyOnLoad(gameObject);
                  Retry = RetryTimes;

                  // Minimums start high so the first play's values replace them, and maximums
                  // start at zero.
                  MinMoves = 10000;
                  MaxMoves = 0;
                  MinScore = 10000000;
                  MaxScore = 0;
            }

            static public bool IsActive()
            {
                  // Returns false when no tester exists, and also when one exists but is not
                  // activated.
                  return instance != null && instance.Activate;
            }

            /// <summary>
            /// Does nothing unless Activate is set. It must run at the start of every play, because
            /// OnGameOver removes the handlers it adds here.
            /// </summary>
            public void LevelStarted()
            {
                  if (!Activate)
                        return;

                  // A time scale of 99 runs the game clock 99 times faster, and zeroing the
                  // movement speed and delay makes plays finish quickly.
                  Time.timeScale = 99;
                  GameHandler.instance.MoveDownSpeed = 0;
                  GameHandler.instance.DistanceDelay = 0;

                  finish = false;
                  GameHandler.instance.OnCanClick += OnCanClick;
                  GameHandler.instance.OnGameOver += OnGameOver;
                  MovesUsed = 0;
            }

            private void OnCanClick()
            {
                  if (finish)
                        return;

                  // While the bot plays, any move limit above 50 is capped at 50.
                  if (GameHandler.instance.MaxMoves > 50)
                        GameHandler.instance.MaxMoves = 50;
                  // The game plays its best hint now, one move for each time input opens.
                  MovesUsed++;
            }

            /// <summary>
            /// Removes both handlers before the next level loads, so they do not stack up over
            /// repeated plays.
            /// </summary>
            private void OnGameOver(bool win)
            {
                  if (finish)
                        return;

                  finish = true;
                  GameHandler.instance.OnCanClick -= OnCanClick;
                  GameHandler.instance.OnGameOver -= OnGameOver;
                  // Statistics are recorded before Retry is decremented, so every play of a level
                  // counts, including the last one.
                  CalculateDataOnEnd(CurrentLevel);

                  Retry--;

                  // Order matters here: the statistics are written while CurrentLevel still names
                  // the level just played, and only then does it advance. Example: with
                  // CurrentLevel 5 and MaxLevel 7, level 5 plays ten times and its data is saved,
                  // then level 6 does the same, then CurrentLevel becomes 7 and "bot finish" is
                  // logged.
                  if (Retry == 0)
                  {
                        OnFinishPlayLevelWithRetry();
                        CurrentLevel++;
                  }

                  // While Retry is not zero, CurrentLevel is unchanged, so this call replays the
                  // same level.
                  if (CurrentLevel < MaxLevel)
                        PlayLevelRaw();
                  else
                        Debug.Log("bot finish");
            }

            /// <summary>
            /// Always reads from the raw folder. When ReadFile returns "null", no scene is loaded
            /// and the bot run stops at that level.
            /// </summary>
            public void PlayLevelRaw()
            {
                  int level = CurrentLevel;

                  string sourceDirectory = Application.dataPath + "/MatchThree/Resources/raw/";

                  string json = SaveAndReadFromFile.ReadFile(level, sourceDirectory);
                  if (json == "null")
                        return;

                  JSONClass levelToLoad = JSONNode.Parse(json).AsObject;

                  // The game scene reads the level from these static fields after it loads.
                  GameHandler.LevelJson = levelToLoad;
                  GameHandler.LevelNumber = level;
                  SceneManager.LoadScene("MatchThreeGame");
            }

            private void CalculateDataOnEnd(int level)
            {
                  MaxMoves = MovesUsed <= MaxMoves ? MaxMoves : MovesUsed;
                  MinMoves = MovesUsed >= MinMoves ? MinMoves : MovesUsed;
                  TotalMoves += MovesUsed;

                  int score = GameHandler.instance.ScoreMade;

                  MaxScore = score <= MaxScore ? MaxScore : score;
                  MinScore = score >= MinScore ? MinScore : score;
                  TotalScore += score;
            }

            private void OnFinishPlayLevelWithRetry()
            {
                  // Averages divide by RetryTimes as a float and then truncate. A move total of
                  // 237 gives 23.7, which is stored as 23.
                  int AvgMoves = (int)(TotalMoves / (float)RetryTimes);
                  int AvgScore = (int)(TotalScore / (float)RetryTimes);

                  Debug.Log("level " + CurrentLevel + " min " + MinMoves + " max " + MaxMoves + " avrg " + AvgMoves + " - min " + MinScore + " max " + MaxScore + " avrg " + AvgScore);

                  // Written out before the counters are reset below.
                  AddBotData(MinScore, MaxScore, AvgScore, MinMoves, MaxMoves, AvgMoves);

                  MinScore = 100000000;
                  MaxScore = 0;
                  TotalScore = 0;

                  MinMoves = 10000;
                  MaxMoves = 0;
                  TotalMoves = 0;
                  Retry = RetryTimes;
            }


            /// <summary>
            /// Rereads the raw file for CurrentLevel, which is not a parameter. It adds the six
            /// values as strings under the key "bd" and writes the whole level, under the same
            /// number, to the prosseced folder; the raw file is left unchanged. If the raw file is
            /// missing, nothing is written.
            /// </summary>
            public void AddBotData(int minscore, int maxscore, int avragescore, int minmoves, int maxmoves, int avragemoves)
            {
                  int level = CurrentLevel;
                  string sourceDirectory = Application.dataPath + "/MatchThree/Resources/raw/";

                  string json = SaveAndReadFromFile.ReadFile(level, sourceDirectory);
                  if (json == "null")
                        return;

                  JSONClass levelToLoad = JSONNode.Parse(json).AsObject;

                  JSONClass JsonData = new JSONClass();
                  JsonData["minm"] = minmoves.ToString();
                  JsonData["maxm"] = maxmoves.ToString();
                  JsonData["avm"] = avragemoves.ToString();
                  JsonData["mins"] = minscore.ToString();
                  JsonData["maxs"] = maxscore.ToString();
                  JsonData["avs"] = avragescore.ToString();
                  levelToLoad["bd"] = JsonData;

                  string destinationDirectory = Application.dataPath + "/MatchThree/Resources/prosseced/";
                  SaveAndReadFromFile.instance.WritingToFile(level.ToString(), levelToLoad.ToString(), destinationDirectory);


            }

            public void Update()
            {
                  // Each flag is cleared before its job runs, so the job runs once per toggle
                  // rather than on every frame.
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

                  if(randomMissles)
                  {
                        randomMissles = false;
                        RandomMissles();
                  }
            }

            /// <summary>
            /// Each Normal main object on the live board has a one-in-four chance (Range(0, 4)
            /// yields 0 to 3) of changing. A changed object becomes Horizontal or Vertical with
            /// equal odds, so roughly one in eight objects ends up as each type.
            /// </summary>
            public void RandomMissles()
            {

                  for (int x = 0; x < Board.MaxBoardCells; x++)
                  {
                        for (int y = 0; y < Board.MaxBoardCellsY; y++)
                        {
                              // Tiles are indexed by x first, then y. Tiles with no main object
                              // are skipped.
                              Tile tile = Board.instance.BoardTiles[x][y];
                              PlayObject main = tile.GetMainObject();
                              if (main != null && main.MainType == PlayObject.PlayObjectType.Normal)
                              {
                                    if (UnityEngine.Random.Range(0, 4) == 0)
                                    {
                                          if (UnityEngine.Random.Range(0, 2) == 0)
                                          {
                                                main.ChangeType(PlayObject.PlayObjectType.Horizontal, new CounterByReferance(), 0, PlayObject.PlayObjectColor.None);
                                          }
                                          else
                                                main.ChangeType(PlayObject.PlayObjectType.Vertical, new CounterByReferance(), 0, PlayObject.PlayObjectColor.None);
                                    }
                              }
                        }
                  }

            }



            /// <summary>
            /// Scans level numbers 0 to 1999 in prosseced and skips missing ones. A level is copied
            /// to botcompleted, keeping its number, when its recorded minimum moves are between 13
            /// and 44: a minm of 12 or 45 stays behind, while 13 or 44 is copied.
            /// </summary>
            public void CopyWonLevels()
            {
                  for (int i = 0; i < 2000;i++)
                  {
                        int level = i;


                        string sourceDirectory = Application.dataPath + "/MatchThree/Resources/prosseced/";

                        string json = SaveAndReadFromFile.ReadFile(level, sourceDirectory, false);
                        if (json == "null")
                              continue;

                        JSONClass levelToLoad = JSONNode.Parse(json).AsObject;
                        int moves = int.Parse(levelToLoad["bd"]["minm"]);
                        bool copy = moves < 45 && moves>12;
                        if (copy == true)
                        {
                              string destinationDirectory = Application.dataPath + "/MatchThree/Resources/botcompleted/";
                              SaveAndReadFromFile.instance.WritingToFile(level.ToString(), levelToLoad.ToString(), destinationDirectory);
                        }
                  }
            }



            /// <summary>
            /// Renumbers the botcompleted levels from 1 upward into the sorted subfolder, keeping
            /// ascending order and closing gaps. For example, levels 3, 8 and 20 become 1, 2 and 3.
            /// </summary>
            public void SortLevels()
            {
                  int index = 1;
                  for (int i = 0; i < 2000; i++)
                  {
                        int level = i;

                        string sourceDirectory = Application.dataPath + "/MatchThree/Resources/botcompleted/";
                 

                        string json = SaveAndReadFromFile.ReadFile(level, sourceDirectory, false);
                        if (json == "null")
                              continue;

                        JSONClass levelToLoad = JSONNode.Parse(json).AsObject;

                        string destinationDirectory = Application.dataPath + "/MatchThree/Resources/botcompleted/sorted/";
                        SaveAndReadFromFile.instance.WritingToFile(index.ToString(), levelToLoad.ToString(), destinationDirectory);
                        index++;


                  }
            }

            /// <summary>
            /// Collects levels 0 to 499 from each of the folders aaa1 to aaa5 into one list, then
            /// writes them all out in random order.
            /// </summary>
            public void SortSavedLevels()
            {

                  List<JSONClass> levels = new List<JSONClass>();
                  for (int j = 1; j <= 5;j++)
                  {
                        for (int i = 0; i < 500; i++)
                        {
                              int level = i;
                              string sourceDirectory = Application.dataPath + "/MatchThree/Resources/readyforreview/aaa"+j+"/";


                              string json = SaveAndReadFromFile.ReadFile(level, sourceDirectory, false);
                              if (json == "null")
                                    continue;

                              JSONClass levelToLoad = JSONNode.Parse(json).AsObject;
                              levels.Add(levelToLoad);
                        }
                  }
                  
                  // Numbering of the output starts at 31. If 40 levels are found, the files become
                  // 31 to 70.
                  int index = 31;
                  while(levels.Count > 0)
                  {
                        // The integer Range excludes its upper bound, so the index is always
                        // valid. Removing the picked entry means each level is written exactly
                        // once, in shuffled order.
                        int random = UnityEngine.Random.Range(0, levels.Count);
                        JSONClass level = levels[random];
                        levels.RemoveAt(random);

                        string destinationDirectory = Application.dataPath + "/MatchThree/Resources/readyforreview/sort/";
                        SaveAndReadFromFile.instance.WritingToFile(index.ToString(), level.ToString(), destinationDirectory);
                        index++;
                  }
            }


      }
}
