/*
 * Automates playtesting of built levels and records a move count for each. BotPlay resets the
 * per-level statistics and starts the first level through LevelBuilderHandler. Each play then runs
 * OnCanStartPlay, a chain of OnCanShootBall shots and OnFinishPlay. The finishing routine adds the
 * play's moves to the lowest, highest and total counts and reloads the game scene until ten plays
 * are done. After the tenth play the average is written into the level file and the next level, if
 * any, is loaded.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using BrickShooter.Builder;
using UnityEngine.SceneManagement;

namespace BrickShooter
{
    public class Bot : MonoBehaviour
    {
        public static Bot instance;
        public int moves_used;

        int current_level;
        int max_level;
        int lowest_moves;
        int highest_moves;
        int total_moves;
        int plays;

        void Awake ()
        {
            // The first Bot is kept across scene loads and becomes the shared instance. Any later
            // copy, such as one in a reloaded scene, destroys itself, so the counters outlive each
            // reload.
            if (instance == null) {
                DontDestroyOnLoad (gameObject);
                instance = this;
            } else {
                Destroy (gameObject);
            }
        }

        public static bool IsActive ()
        {
            return instance != null;
        }

        public void BotPlay ()
        {
            OnLevelChange ();

            current_level = LevelBuilderHandler.instance.BotLevelStart;
            // Levels from the start up to and including max_level are played: a start of 5 with a
            // count of 2 plays levels 5, 6 and 7.
            max_level = current_level + LevelBuilderHandler.instance.BotLevelCount;

            LevelBuilderHandler.instance.LevelInputField.text = current_level.ToString ();

            LevelBuilderHandler.instance.PlayLevel ();
        }

        void OnLevelChange ()
        {
            // Starting at int.MaxValue lets the first play's move count become the lowest.
            lowest_moves = int.MaxValue;
            highest_moves = 0;
            total_moves = 0;
            plays = 0;
        }

        public void OnCanStartPlay ()
        {
            moves_used = 0;
            plays ++;

            OnCanShootBall ();
        }

        public void OnFinishPlay (bool win)
        {
            StartCoroutine (FinishPlayRoutine (win));
        }

        IEnumerator FinishPlayRoutine (bool win)
        {
            // Waits one frame, then records moves_used for the play that just ended.
            yield return null;

            lowest_moves = moves_used >= lowest_moves ? lowest_moves : moves_used;
            highest_moves = moves_used <= highest_moves ? highest_moves : moves_used;
            total_moves += moves_used;

            // plays is raised in OnCanStartPlay, so each level gets ten plays; until then the game
            // scene is reloaded for another play.
            if (plays == 10) {
                OnFinishLevelPlays ();
            } else {
                SceneManager.LoadScene ("BrickShooterGame");
            }
        }

        public void OnCanShootBall ()
        {
            StartCoroutine (ShootBallRoutine ());
        }

        IEnumerator ShootBallRoutine ()
        {
            yield return new WaitForSeconds (0.1f);
            // Each shot counts as one move. The target lies at the lowest shoot height at a
            // uniformly random x between the board's left and right spots, and is handed to
            // InputHandler as a mouse release.
            moves_used ++;

            float lowest_shoot_y = InputHandler.instance.GetLowestShootY ();
            float min_x = Board.instance.LeftSpot.position.x;
            float max_x = Board.instance.RightSpot.position.x;

            Vector3 target = new Vector3 (Random.Range (min_x, max_x), lowest_shoot_y, 0f);

            InputHandler.instance.OnMouseUp (target);
        }

        void OnFinishLevelPlays ()
        {
            Debug.LogWarning ("BOT Level " + current_level + " low " + lowest_moves + " high " + highest_moves + " avrg " + total_moves / plays);
            // Saving must come before OnLevelChange, which clears the totals the average is built
            // from.
            SaveWithMoves ();

            OnLevelChange ();

            current_level ++;

            if (current_level <= max_level) {
                string levelPath = Application.dataPath + "/BrickShooter/JsonBrickShooter/";

                string fileString = SaveAndReadFromFile.ReadFile (current_level, levelPath);

                // A missing next level stops the run without loading a scene.
                if (fileString == "null") {
                    return;
                }

                JSONClass json = JSON.Parse (fileString).AsObject;
                OverRideEvents.instance.OnPressedPlayLevelButton (current_level, json, null);
                SceneManager.LoadScene ("BrickShooterGame");
            } else {
                Debug.LogWarning ("BOT Finish ");
            }
        }

        void SaveWithMoves ()
        {
            string levelPath = Application.dataPath + "/BrickShooter/JsonBrickShooter/";
            string fileString = SaveAndReadFromFile.ReadFile (current_level, levelPath);

            if (fileString == "null") {
                Debug.LogError ("BOT NO LEVEL " + current_level);
                return;
            }

            // Integer division: a total of 205 moves over 10 plays stores 20.
            int avg_moves = total_moves / plays;
            JSONClass json = JSON.Parse (fileString).AsObject;
            json ["rules"] ["moves"] = avg_moves.ToString ();

            SaveAndReadFromFile.instance.WritingToFile (current_level.ToString (), json.ToString (), levelPath);
        }
    }
}
