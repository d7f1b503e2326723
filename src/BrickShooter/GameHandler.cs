using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace BrickShooter
{
    /// <summary>
    /// Runs a level: hands the recorded level to the board, readies the shooter, counts moves and
    /// score, ends a turn when every ball is back and decides the result.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// The level to play, recorded before the game's scene loads.
        /// </summary>
        public static JSONClass LevelJson;
        public static int LevelNumber;

        public static GameHandler instance;

        // Board writes both when it lays out the level.
        public int collectBlocks;
        public int maxScore;

        public Text MovesText;
        public Text ScoreText;
        public Text CollectText;

        public event Action OnAllBallsReturnedEvent;

        int moves;
        int score;
        int levelScore;
        bool doubleDamage;
        bool moveStarted;
        bool finished;
        List<Projectile> inAir = new List<Projectile>();

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            moves = int.Parse(LevelJson["rules"]["moves"]);
            int.TryParse(LevelJson["rules"]["score"], out levelScore);
            Board.instance.CreateGrid(LevelJson);
            Shooter.instance.SetUp();
            BoostsHandler.instance.SyncUi();
            UpdateUi();
            if (Bot.IsActive())
                Bot.instance.OnCanStartPlay();
        }

        void Update()
        {
            // A volley is over when its last ball has been fired and every ball is back.
            if (moveStarted && inAir.Count == 0 && Shooter.instance.FinishShoot)
                OnAllBallsReturned();
        }

        void OnAllBallsReturned()
        {
            // Balls held by stoppers fall now, and the turn ends when they are back too.
            if (OnAllBallsReturnedEvent != null)
                OnAllBallsReturnedEvent();
            if (inAir.Count > 0)
                return;

            moveStarted = false;
            doubleDamage = false;
            Board.instance.MoveOneDown();
            Shooter.instance.AllProjectilesReady();

            if (collectBlocks <= 0)
                GameOver(true);
            else if (moves <= 0)
                GameOver(false);
            else if (Bot.IsActive())
                Bot.instance.OnCanShootBall();
        }

        void GameOver(bool win)
        {
            if (finished)
                return;
            finished = true;

            if (Bot.IsActive())
            {
                Bot.instance.OnFinishPlay(win);
                return;
            }
            if (!win)
            {
                GameOverPanel.instnace.SetUp(false, false);
                return;
            }

            // Saved as the map reads it. The gift comes with the first win of every third level.
            int maxLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded);
            bool giftLevel = LevelNumber % 3 == 0 && LevelNumber > maxLevel;
            if (maxLevel < LevelNumber)
                PlayerPrefs.SetInt(Keys.MaxLevelCompleded, LevelNumber);

            // One star for the win, one for the level's score and one for 90% of all there was.
            int stars = 1 + (score >= levelScore ? 1 : 0) + (score >= maxScore ? 1 : 0);
            if (PlayerPrefs.GetInt(Keys.LevelStars + LevelNumber) < stars)
                PlayerPrefs.SetInt(Keys.LevelStars + LevelNumber, stars);
            if (PlayerPrefs.GetInt(Keys.LevelScore + LevelNumber) < score)
                PlayerPrefs.SetInt(Keys.LevelScore + LevelNumber, score);

            GameOverPanel.instnace.SetUp(true, giftLevel);
        }

        void UpdateUi()
        {
            MovesText.text = moves.ToString();
            ScoreText.text = score.ToString();
            CollectText.text = collectBlocks.ToString();
        }

        public void AddScore(int points)
        {
            score += points;
            UpdateUi();
        }

        public int GetAdjustedDamage(int damage)
        {
            return doubleDamage ? damage * 2 : damage;
        }

        /// <summary>
        /// A block is worth its lives in hits and 10 more when it breaks.
        /// </summary>
        public void OnBlockDestroy(Block block)
        {
            if (block.type == Block.BlockType.BlockCollect)
                collectBlocks--;
            AddScore(10);

            // A bomb can take the last collect block between turns.
            if (collectBlocks <= 0 && !moveStarted)
                GameOver(true);
        }

        public void OnMoveStart()
        {
            moves--;
            moveStarted = true;
            UpdateUi();
        }

        public void OnProjectileInAir(Projectile projectile)
        {
            if (!inAir.Contains(projectile))
                inAir.Add(projectile);
        }

        public void OnProjectileHitBottom(Projectile projectile)
        {
            inAir.Remove(projectile);
        }

        /// <summary>
        /// A stopper holds the ball: it counts as back until the stopper lets it fall.
        /// </summary>
        public void OnProjectileWaitToFall(Projectile projectile)
        {
            inAir.Remove(projectile);
        }

        public void OnProjectileFall(Projectile projectile)
        {
            OnProjectileInAir(projectile);
        }

        public void OnAddMoveGift()
        {
            moves++;
            UpdateUi();
        }

        /// <summary>
        /// Lasts until the turn ends.
        /// </summary>
        public void OnDoubleDamageGift()
        {
            doubleDamage = true;
        }

        /// <summary>
        /// The magnet button's press: every ball still in the air falls.
        /// </summary>
        public void MagnetOnClick()
        {
            foreach (Projectile projectile in inAir.ToArray())
                projectile.FallDown();
        }
    }
}
