/*
 * Resolves each shot in a bubble-shooter round, from where the fired ball lands to what pops and
 * drops. Start reads the score and move limits from the level JSON, or uses defaults, and then
 * builds the grid, player, movement and GUI in that order. CalculateBallShootData picks the cell
 * the ball will snap to. For a player shot it starts LogicRoutine, which animates the shot, places
 * the ball, pops the matched group or boost targets and drops the groups left hanging.
 * LogicRoutine then ends the turn and spawns the next ball. Static fields set before the scene
 * starts carry the level data and the bot-test and editor flags, and the three events report each
 * match, its size and each finished move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using A_pathfinding;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class GameHandler : MonoBehaviour
    {
        public static int CurrentLevel;
        /// <summary>
        /// When this is null or empty, Start uses 1000 points and 10 moves and clears
        /// CurrentJsonObject.
        /// </summary>
        public static string CurrentLevelData;
        public static JSONClass CurrentJsonObject;
        /// <summary>
        /// When set, Create turns visual effects off and starts the bot.
        /// </summary>
        public static bool BotTest;

        public static bool Editor;

        /// <summary>
        /// Assigned in Awake, so ShowVisual and other callers need Awake to have run first.
        /// </summary>
        public static GameHandler instance;

        public bool ShowVisualEffects = true;

        /// <summary>
        /// Raised only when the shot pops something (three or more matches or a boost), with the
        /// count after the cream extension is merged in.
        /// </summary>
        public event Action<int> OnMatchedBalls;
        /// <summary>
        /// Raised on every resolved shot, true when more than two balls matched.
        /// </summary>
        public event Action<bool> OnMatchMade;
        /// <summary>
        /// Raised after the turn is finished, but not when that turn ends the game.
        /// </summary>
        public event Action OnMoveMade;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(CurrentLevelData))
            {
                CurrentJsonObject = JSON.Parse(CurrentLevelData).AsObject;
                // The "s3" and "mmax" entries must parse as integers, or int.Parse throws before
                // Create runs.
                GameEvents.instance.MaxScore = int.Parse(CurrentJsonObject["s3"]);
                GameEvents.instance.MaxMoves = int.Parse(CurrentJsonObject["mmax"]);
            }
            else
            {
                GameEvents.instance.MaxScore = 1000;
                GameEvents.instance.MaxMoves = 10;
                CurrentJsonObject = null;
            }
            Create();
        }

        private void Create()
        {
            // Set before the subsystems are built, so their Create calls already see the bot-test
            // setting.
            ShowVisualEffects = !BotTest;

            GameGrid.instance.Create();
            PlayerHandler.instance.Create();
            GridMovement.instance.Create();
            GameGui.instance.Create();

            BotHandler.instance.BackToEditorButton.SetActive(Editor);

            if (BotTest)
            {
                BotHandler.instance.Create();
            }
        }

        /// <summary>
        /// Bots call this only to fill in data; the coroutine that resolves the shot runs only for
        /// a player.
        /// </summary>
        public void CalculateBallShootData(ShootBallData data, bool isBot)
        {
            // paint ball path
            PlayerHandler.instance.ShowBallPath(data);

            // detect which cell to snap
            data.closestCell = data.TopCell;
            // If the path ends in an occupied cell, that ball counts as hit and closestCell is
            // cleared so the neighbor search below picks the snap cell.
            if (data.closestCell != null && data.TopCell.ContainedBall != null)
            {
                data.BallsHitted.Add(data.TopCell.ContainedBall);
                data.DidHitBall = true;
                data.closestCell = null;
            }
            // Also runs when the caller already set DidHitBall with no TopCell, so BallsHitted
            // must then hold at least one ball.
            if (data.DidHitBall && data.closestCell == null)
            {
                float distance = Mathf.Infinity;
                // if closest cell is null it means we hit a ball
                for (int i = 0; i < data.BallsHitted[0].GridCell.Neighbors.Count; i++)
                {
                    if (data.BallsHitted[0].GridCell.Neighbors[i] == null)
                        continue;
                    if (data.BallsHitted[0].GridCell.Neighbors[i].ContainedBall != null)
                        continue;

                    // The empty neighbor nearest the impact point wins; with free neighbors at 0.4
                    // and 0.7 units, the 0.4 cell is chosen. If every neighbor is full,
                    // closestCell stays null and LogicRoutine destroys the ball.
                    float tempDist = Vector3.Distance(data.BallHitPosition,
                        data.BallsHitted[0].GridCell.Neighbors[i].GetWorldPosition());
                    if (tempDist < distance)
                    {
                        distance = tempDist;
                        data.closestCell = data.BallsHitted[0].GridCell.Neighbors[i];
                    }
                }
            }

            if (!isBot)
            {
                StartCoroutine(LogicRoutine(data));
            }
        }

        private IEnumerator LogicRoutine(ShootBallData data)
        {
            Ball ball = PlayerHandler.instance.ShootingBall;

            // The flag is raised before the animation starts, so the wait loop below cannot end
            // before the animation has begun.
            BallsAnimations.instance.BallShootAnimating = true;
            BallsAnimations.instance.AnimateBallShoot(ball, data,data.closestCell);
        
            while (BallsAnimations.instance.BallShootAnimating)
            {
                yield return null;
            }
        
            PositionBallAfterShot(ball, data.closestCell);

            // Execution goes on after the destroy, so the searches below must cope with a ball
            // that has no GridCell.
            if (data.closestCell == null)
            {
                ball.ForceDestroy();
            }
            bool uniqueCreamEffect = false;
            var matchingBalls = new List<Ball>();
            // This first pass does not cross cream edges; it only reports through
            // uniqueCreamEffect whether one was met.
            SearchMatchingBalls(ball, matchingBalls, data, false, ref uniqueCreamEffect);

            var animateHitBalls = new List<Ball>();
            GetNeighborsForHitAnimation(ball, animateHitBalls, matchingBalls);
            if(ball.GridCell != null)
                BallsAnimations.instance.AnimateBallHit(animateHitBalls, ball.GridCell.LocalPositionInParent);

            if (OnMatchMade != null)
                OnMatchMade(matchingBalls.Count > 2);

            // Bomb and SuperBall shots pop their targets even with fewer than three matches.
            if (matchingBalls.Count > 2 || ball.boostType == BoostGui.BoostType.Bomb ||
                ball.boostType == BoostGui.BoostType.SuperBall)
            {
                if (uniqueCreamEffect)
                {
                    var withCream = new List<Ball>();
                    // The second pass crosses cream edges; only the balls the first pass missed
                    // are merged in, so none is popped twice.
                    SearchMatchingBalls(ball, withCream, data, true, ref uniqueCreamEffect);
                    for (int i = 0; i < withCream.Count; i++)
                    {
                        if (!matchingBalls.Contains(withCream[i]))
                        {
                            matchingBalls.Add(withCream[i]);
                        }
                    }
                }

                if (OnMatchedBalls != null)
                    OnMatchedBalls(matchingBalls.Count);

                var popped = 0;

                for (int i = 0; i < matchingBalls.Count; i++)
                {
                    // A SuperBall staggers its pops by 0.01 seconds each.
                    if (ball.boostType == BoostGui.BoostType.SuperBall)
                        yield return new WaitForSeconds(0.01f);

                    // The out flag is reused to report whether this hit popped the ball; only
                    // popped balls score, with a rising bonus. The third popped ball earns 15 plus
                    // BaseScoreValue.
                    matchingBalls[i].GridCell.OnBallHit(ball, out uniqueCreamEffect);
                    if (uniqueCreamEffect)
                    {
                        popped++;
                        GameEvents.instance.AddScore(popped * 5 + GameEvents.BaseScoreValue, matchingBalls[i].GridCell.LocalPositionInParent, false);
                    }
                }

                // After a pop, OnNewBall below receives null instead of the shot ball.
                ball = null;

            }
            else
            {
                // On a miss, a Spike ball in any neighbor cell destroys the newly placed ball's
                // cell; one spike is enough, so the loop stops there.
                if (ball.GridCell != null)
                {
                    for (int i = 0; i < ball.GridCell.Neighbors.Count; i++)
                    {
                        if (ball.GridCell.Neighbors[i] == null)
                            continue;
                        if (ball.GridCell.Neighbors[i].ContainedBall == null)
                            continue;
                        if (ball.GridCell.Neighbors[i].ContainedBall.type == Ball.BallType.Spike)
                        {
                            ball.GridCell.ForceDestroy();
                            break;
                        }
                    }
                }
            }

            var unconnectedBalls = new List<Ball>();
            // Returns an empty list unless at least three balls matched.
            SearchUnconnectedBalls(ref unconnectedBalls, matchingBalls);


            //Unconnected balls score when dropped        
            int scoreAmount = GameEvents.BaseScoreValue;
            for (int i = 0; i < unconnectedBalls.Count; i++)
            {
                // Every dropped ball scores the flat base value, with no combo bonus.
                GameEvents.instance.AddScore(scoreAmount, unconnectedBalls[i].GridCell.LocalPositionInParent, false);
                unconnectedBalls[i].GridCell.OnBallFall();
            }

            if (unconnectedBalls.Count > 0 || matchingBalls.Count > 2)
            {
                // A short pause lets pops and falls play out before the turn is closed.
                yield return new WaitForSeconds(0.2f);
            }

            GameEvents.instance.OnFinishTurn();

            // On game over the routine stops here, so no new ball is made and OnMoveMade is not
            // raised.
            if (GameEvents.instance.IsGameOver)
            {
                yield break;
            }

            if (OnMoveMade != null)
                OnMoveMade();

            PlayerHandler.instance.CreateShootingBall();

            GameGrid.instance.OnNewBall(ball);

            if (PlayerHandler.instance.IsBoostActive)
            {
                PlayerHandler.instance.OnBoostFired();
            }
        }

        /// <summary>
        /// The trail is detached and hidden even when no cell was found.
        /// </summary>
        public void PositionBallAfterShot(Ball shootingBall, GridBallCell cell)
        {
            PlayerHandler.instance.BallTrail.transform.SetParent(null, false);
            PlayerHandler.instance.BallTrail.SetActive(false);

            if (cell == null)
                return;

            // Clears any cell the ball already holds so that cell does not keep a stale reference.
            if (shootingBall.GridCell != null)
            {
                shootingBall.GridCell.ContainedBall = null;
            }

            // A SuperBall is never snapped into the grid; it stays where its animation left it.
            if (shootingBall.boostType != BoostGui.BoostType.SuperBall)
            {
                shootingBall.transform.SetParent(GameGrid.instance.BallsParent, false);
                shootingBall.transform.position = cell.GetWorldPosition();
                shootingBall.GridCell = cell;
                shootingBall.GetComponent<CircleCollider2D>().enabled = true;

                cell.ContainedBall = shootingBall;
                // Activating the search node lets the hit animation and pathfinding count the new
                // ball.
                cell.BallSearchNode.isActive = true;
            }
        }

        /// <summary>
        /// Collects balls reached by two neighbor steps from the landing cell for the hit wobble.
        /// It skips inactive nodes, the shot ball and duplicates, and it skips matched balls when
        /// the match is big enough to pop them.
        /// </summary>
        private void GetNeighborsForHitAnimation(Ball ballShooted, List<Ball> animateHitBalls, List<Ball> matchingBalls)
        {
            if (!ShowVisual())
                return;

            if (ballShooted.GridCell == null)
                return;

            for (int i = 0; i < ballShooted.GridCell.Neighbors.Count; i++)
            {
                if (ballShooted.GridCell.Neighbors[i] == null)
                    continue;
                if (!ballShooted.GridCell.Neighbors[i].BallSearchNode.isActive)
                    continue;

                for (int j = 0; j < ballShooted.GridCell.Neighbors[i].Neighbors.Count; j++)
                {
                    if (ballShooted.GridCell.Neighbors[i].Neighbors[j] == null)
                        continue;
                    if (!ballShooted.GridCell.Neighbors[i].Neighbors[j].BallSearchNode.isActive)
                        continue;
                    if (ballShooted.GridCell.Neighbors[i].Neighbors[j].ContainedBall == null)
                        continue;

                    if (ballShooted.GridCell.Neighbors[i].Neighbors[j].ContainedBall == ballShooted)
                        continue;
                    if (animateHitBalls.Contains(ballShooted.GridCell.Neighbors[i].Neighbors[j].ContainedBall))
                        continue;

                    if (matchingBalls.Contains(ballShooted.GridCell.Neighbors[i].Neighbors[j].ContainedBall) &&
                        matchingBalls.Count > 2)
                    {
                        continue;
                    }

                    animateHitBalls.Add(ballShooted.GridCell.Neighbors[i].Neighbors[j].ContainedBall);
                }
            }

        }

        /// <summary>
        /// Fills matchingBalls in place according to the shot ball's boost. With no boost it
        /// flood-fills same-type neighbors, a Bomb takes every ball two steps away, and a SuperBall
        /// takes every ball along its line.
        /// </summary>
        public void SearchMatchingBalls(Ball searchBall, List<Ball> matchingBalls, ShootBallData data, bool addCream,
            ref bool foundCream)
        {
            if (searchBall.boostType == BoostGui.BoostType.Non)
            {
                // The Contains check stops the recursion from revisiting balls and ends the flood
                // fill.
                if (matchingBalls.Contains(searchBall) || searchBall.GridCell == null)
                    return;
                matchingBalls.Add(searchBall);

                for (int i = 0; i < searchBall.GridCell.Neighbors.Count; i++)
                {
                    if (searchBall.GridCell.Neighbors[i] == null)
                        continue;
                    if (searchBall.GridCell.Neighbors[i].ContainedBall == null)
                        continue;

                    if (searchBall.type != searchBall.GridCell.Neighbors[i].ContainedBall.type)
                        continue;

                    if (searchBall.subType == Ball.BallSubType.Cream ||
                        searchBall.GridCell.Neighbors[i].ContainedBall.subType == Ball.BallSubType.Cream)
                    {
                        // Without addCream the edge is only noted and not followed; the cream ball
                        // itself is still added if another path reaches it.
                        if (!addCream)
                        {
                            foundCream = true;
                            continue;
                        }
                    }

                    // Recursion depth grows with the size of the connected same-type group.
                    SearchMatchingBalls(searchBall.GridCell.Neighbors[i].ContainedBall, matchingBalls, data, addCream, ref foundCream);
                }
            }
            else if (searchBall.boostType == BoostGui.BoostType.Bomb)
            {
                if (searchBall.GridCell != null)
                {
                    for (int i = 0; i < searchBall.GridCell.Neighbors.Count; i++)
                    {
                        if (searchBall.GridCell.Neighbors[i] == null)
                            continue;
                        for (int j = 0; j < searchBall.GridCell.Neighbors[i].Neighbors.Count; j++)
                        {
                            if (searchBall.GridCell.Neighbors[i].Neighbors[j] == null)
                                continue;
                            if (searchBall.GridCell.Neighbors[i].Neighbors[j].ContainedBall == null)
                                continue;
                            if (matchingBalls.Contains(searchBall.GridCell.Neighbors[i].Neighbors[j].ContainedBall))
                                continue;

                            matchingBalls.Add(searchBall.GridCell.Neighbors[i].Neighbors[j].ContainedBall);
                        }
                    }
                }
            }
            else if (searchBall.boostType == BoostGui.BoostType.SuperBall)
            {
                Vector3 origin = PlayerHandler.instance.ShootingBallPos.position;
                // Aims from the launcher through the second hit point, so HitPoints needs at least
                // two entries.
                Vector3 t = data.HitPoints[1]; 
                Vector3 dir = t - origin;
                
                RaycastHit2D ray = Physics2D.Raycast(origin, dir);

                // Each ball the ray hits has its collider disabled, so the next cast along the
                // same line passes it and reaches the next one. The loop ends on empty space or a
                // non-ball collider, and the colliders it disabled stay off.
                while (ray.collider != null && ray.collider.gameObject.layer == 12)
                {
                    ray = Physics2D.Raycast(origin, dir);
                    if (ray.collider != null && ray.collider.gameObject.layer == 12) // 12 is "Ball"
                    {
                        var b = ray.collider.gameObject.GetComponent<Ball>();
                        if (b != null && b != searchBall)
                        {
                            if (!matchingBalls.Contains(b))
                            {
                                matchingBalls.Add(b);
                            }
                        }
                        ray.collider.GetComponent<CircleCollider2D>().enabled = false;
                    }
                }

            }
        }

        /// <summary>
        /// Only non-matched balls that touch the matched set are gathered. These are sorted into
        /// touching groups, and each group is then tested for a path to anchor it.
        /// </summary>
        private void SearchUnconnectedBalls(ref List<Ball> unconnectedBalls, List<Ball> matchingBalls)
        {
            if (matchingBalls.Count < 3)//geçerli top sayısı
                return;

            var groups = new List<List<Ball>>();
            for (int i = 0; i < matchingBalls.Count; i++)
            {
                for (int j = 0; j < matchingBalls[i].GridCell.Neighbors.Count; j++)
                {
                    if (matchingBalls[i].GridCell.Neighbors[j] == null)
                        continue;
                    if (matchingBalls[i].GridCell.Neighbors[j].ContainedBall == null)
                        continue;
                    if (matchingBalls.Contains(matchingBalls[i].GridCell.Neighbors[j].ContainedBall))
                        continue;



                    // A ball may touch several matched balls; AddToGroups ignores it after the
                    // first time.
                    AddToGroups(matchingBalls[i].GridCell.Neighbors[j].ContainedBall, groups);
                }
            }

            CombineGroups(groups);
            unconnectedBalls = GetUnconnectedBalls(groups);
        }

        /// <summary>
        /// Puts the ball in the first group holding one of its neighbors, or in a new group of its
        /// own. A ball touching two groups joins only the first, and CombineGroups merges them
        /// later.
        /// </summary>
        private void AddToGroups(Ball ball, List<List<Ball>> groups)
        {
            List<Ball> group = null;
            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < groups[i].Count; j++)
                {
                    if (groups[i].Contains(ball))
                        return;

                    if (ball.GridCell.Neighbors.Contains(groups[i][j].GridCell))
                    {
                        group = groups[i];
                        break;
                    }
                }
                if (group != null)
                    break;
            }

            if (group != null)
            {
                group.Add(ball);
            }
            else
            {
                var newGroup = new List<Ball>();
                newGroup.Add(ball);
                groups.Add(newGroup);
            }
        }

        /// <summary>
        /// Whenever any ball of group i touches or equals a ball of group m, m is copied into i
        /// without duplicates and removed. The whole scan then restarts, so it ends only when no
        /// two groups touch. Three groups in a chain take two merges and two recursive calls.
        /// </summary>
        private void CombineGroups(List<List<Ball>> groups)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < groups[i].Count; j++)
                {
                    Ball ball = groups[i][j];
                    for (int m = 0; m < groups.Count; m++)
                    {
                        if (i == m)
                            continue;

                        for (int n = 0; n < groups[m].Count; n++)
                        {
                            Ball nBall = groups[m][n];

                            if (ball.GridCell.Neighbors.Contains(nBall.GridCell) || ball == nBall)
                            {
                                for (int k = 0; k < groups[m].Count; k++)
                                {
                                    if (!groups[i].Contains(groups[m][k]))
                                        groups[i].Add(groups[m][k]);
                                }
                                groups.RemoveAt(m);
                                CombineGroups(groups);
                                return;
                            }
                        }
                    }
                }
            }
        }

        private List<Ball> GetUnconnectedBalls(List<List<Ball>> groups)
        {
            var unconnectedBalls = new List<Ball>();

            for (int i = 0; i < groups.Count; i++)
            {
                // Groups are contiguous after combining, so testing the first ball's search node
                // stands for the whole group.
                bool isUnconnected = !Pathfinding.FindBallPath(groups[i][0].GridCell.BallSearchNode);

                if (isUnconnected)
                {
                    for (int j = 0; j < groups[i].Count; j++)
                    {
                        if (!unconnectedBalls.Contains(groups[i][j]))
                            unconnectedBalls.Add(groups[i][j]);
                    }
                }
            }

            // The list grows while this loop runs, so balls added by the flood fill are expanded
            // too. Any ball touching a falling group falls with it.
            for (int i = 0; i < unconnectedBalls.Count; i++)
            {
                SearchAllNeighborsRecrusive(unconnectedBalls[i], unconnectedBalls);
               
            }
            return unconnectedBalls;
        }

        /// <summary>
        /// Adds every ball reachable through occupied neighbor cells that is not yet in the list;
        /// the list's Contains check ends the recursion.
        /// </summary>
        private void SearchAllNeighborsRecrusive(Ball center, List<Ball> unconnectedBalls)
        {
            for (int i = 0; i < center.GridCell.Neighbors.Count; i++)
            {
                if (center.GridCell.Neighbors[i] == null)
                    continue;
                if (center.GridCell.Neighbors[i].ContainedBall == null)
                    continue;

                if (!unconnectedBalls.Contains(center.GridCell.Neighbors[i].ContainedBall))
                {
                    unconnectedBalls.Add(center.GridCell.Neighbors[i].ContainedBall);
                    SearchAllNeighborsRecrusive(center.GridCell.Neighbors[i].ContainedBall, unconnectedBalls);
                }
            }
        }

        /// <summary>
        /// Lets other classes check the effects flag without holding a reference; this instance is
        /// null until Awake has run.
        /// </summary>
        public static bool ShowVisual()
        {
            return instance.ShowVisualEffects;
        }

    }
}
