/*
 * Runs the player's launcher: a shooting ball, a smaller waiting ball that can be swapped with it,
 * boost conversion of the shooting ball, and the dotted aim line. ShootBallData holds one traced
 * shot, and AnalyzeData turns its HitPoints polyline into evenly spaced PathPoints. ShowBallPath
 * draws those points with pooled dots tinted from the shooting ball's sprite. New colors come from
 * GetRandomColorForBall, which picks among colors still counted on the grid. Any swap, creation or
 * boost sets ShootingBallChanged, so the next ShowBallPath re-reads the tint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Whoever fills HitPoints, BallsHitted and TopCell must call AnalyzeData afterwards so
    /// DidHitBall and PathPoints match them.
    /// </summary>
    public class ShootBallData
    {
        public Ball.BallType BallType;
        public bool DidHitBall;
        /// <summary>
        /// Corners of the aim polyline in order; each consecutive pair is a segment walked by
        /// CreatePathPoints.
        /// </summary>
        public List<Vector3> HitPoints = new List<Vector3>();
        public List<Ball> BallsHitted = new List<Ball>();
        public Vector3 BallHitPosition;
        public GridBallCell TopCell;
        public GridBallCell closestCell;
        public List<Vector3> PathPoints = new List<Vector3>();

        public ShootBallData()
        {
          
        }

        public void AnalyzeData()
        {
            // An empty trace, with no balls and no top cell, gives false.
            DidHitBall = BallsHitted.Count > 0 || TopCell != null;
            PathPoints = CreatePathPoints();
        }

        /// <summary>
        /// Places a dot every 0.4 units and carries the spacing across corners. On a 1.0 segment
        /// starting at PathDist 0, dots land at 0.4 and 0.8, and the 0.2 left over makes the next
        /// segment start at PathDist -0.2, so its first dot is 0.2 past the corner. The first dot
        /// is 0.4 from the launch point, not on it. Fewer than two HitPoints give an empty list.
        /// </summary>
        List<Vector3> CreatePathPoints()
        {
            List<Vector3> PathPoints = new List<Vector3>();
            float PathPointReduce = 0.4f;
            float prevPointDiff = PathPointReduce;
            for (int i = 0; i < HitPoints.Count - 1; i++)
            {
                float PointsDist = Vector3.Distance(HitPoints[i], HitPoints[i + 1]);
                float PathDist = prevPointDiff - PathPointReduce;
                int addCount = 0;
                while (PathDist < PointsDist)
                {
                    Vector3 pathPointPos = HitPoints[i] + (HitPoints[i + 1] - HitPoints[i]) * (PathDist / PointsDist);
                    // PathDist is the last dot, below zero while it lies on the previous segment;
                    // the next dot is one step past it.
                    Vector3 offsetVect = pathPointPos + (HitPoints[i + 1] - HitPoints[i]) * (PathPointReduce / PointsDist);
                    // The dot is added only if it still lies on this segment; otherwise the
                    // shortfall is recorded for the next segment.
                    if (PointsDist - PathDist >= PathPointReduce)
                    {
                        PathDist += PathPointReduce;
                        prevPointDiff = PathPointReduce;
                        PathPoints.Add(offsetVect);
                        addCount++;
                        // Without super aim, the line ends after three dots on the first segment
                        // past the first bounce (addCount restarts per segment). This reads the
                        // static instance, so PlayerHandler must have run Awake first.
                        if (!PlayerHandler.instance.IsSuperAim && i >= 1 && addCount >= 3)
                        {
                            return PathPoints;
                        }
                    }
                    else
                    {
                        // For example, 0.1 left gives prevPointDiff 0.3, so the next segment
                        // begins at PathDist -0.1.
                        prevPointDiff = PathPointReduce - (PointsDist - PathDist);
                        break;
                    }
                }
            }
            return PathPoints;
        }
    }
    public class PlayerHandler : MonoBehaviour
    {
        public const float WaitingBallSize = 0.8f;
        public static PlayerHandler instance;
        public Transform ShootingBallPos;
        public Transform WaitingBallPos;

        public Ball WaitingBall;
        public Ball ShootingBall;
        public GameObject BallTrail;
        public bool IsSwitchingBall;
        public bool IsBoostActive;
        public Transform BallPathParent;
        public GameObject BallPathPrefab;
        public List<BallPathScript> BallPathObjects = new List<BallPathScript>();
        public bool IsSuperAim;
        Color CurrentPathColor;
        bool ShootingBallChanged;
        /// <summary>
        /// The two most recent colors handed out, oldest first; the newer one is the fallback when
        /// the grid has no colors left.
        /// </summary>
        int[] LastBallTypes = new int[] { 1, 2 };
        public GameObject SwitchBallFinger;

        private void Awake()
        {
            IsSuperAim = false;
            instance = this;
            // GetInt returns 0 for a missing key, so the hint finger shows until the first switch
            // stores 1.
            SwitchBallFinger.SetActive(PlayerPrefs.GetInt("SwitchBallFirstTime") == 0);
        }
        public void Create()
        {
            // CreateShootingBall promotes the existing waiting ball and spawns a new one, so the
            // waiting ball must exist first.
            CreateWaitingBall();
            CreateShootingBall();
        }
        public void OnBoostUseClicked(BoostGui.BoostType type)
        {
            if (GameHandler.BotTest)
                return;

            // IsBoostActive blocks switching until OnBoostFired clears it, so the boost stays in
            // the shooting slot.
            OnBoostSet();
            StartCoroutine(ChangeBallToBoost(type));
            ShootingBallChanged = true;
        }

        IEnumerator ChangeBallToBoost(BoostGui.BoostType type)
        {
            Vector3 originalScale = ShootingBall.transform.localScale;
            Vector3 targetScale = originalScale * 1.2f;
            float time;
            float t;
            time = Time.time;
            t = 0;
            ShootingBall.boostType = type;
            // Only Bomb gets the bomb sprite. Every other type gets the fireball sprite, yet only
            // SuperBall gets the fireball trail.
            ShootingBall.GetComponent<SpriteRenderer>().sprite = type == BoostGui.BoostType.Bomb ? ReferanceHandler.instance.BallBomb : ReferanceHandler.instance.BallFireball;
            GameObject ballTrail = Instantiate(type == BoostGui.BoostType.SuperBall ? ReferanceHandler.instance.FireballTrail : ReferanceHandler.instance.BombTrail);
            ballTrail.transform.SetParent(ShootingBall.transform, false);
            ballTrail.transform.position = (ShootingBall.transform.position + Vector3.forward * 1f) - Vector3.up * (GameGrid.instance.BallRadius * 0.5f);
            ballTrail.SetActive(true);
            // "Growing" animation
            while (t < 1 && GameHandler.ShowVisual())
            {
                // The ball grows to 1.2x over one second, then shrinks back over another. With
                // visuals off, both loops are skipped.
                t = (Time.time - time) / 1.0f;
                t = (t <= 1) ? t : 1;
                ShootingBall.transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
                yield return null;
            }

            time = Time.time;
            t = 0;

            while (t < 1 && GameHandler.ShowVisual())
            {
                t = (Time.time - time) / 1.0f;
                t = (t <= 1) ? t : 1;
                ShootingBall.transform.localScale = Vector3.Lerp(targetScale, originalScale, t);
                yield return null;
            }
            ShootingBall.transform.localScale = originalScale;
        }
        void OnBoostSet()
        {
            IsBoostActive = true;
        }
        public void OnBoostFired()
        {
            IsBoostActive = false;
        }
        public void SwitchBallOnClick()
        {
            if (!IsSwitchingBall && !GameEvents.instance.IsGameOver && !IsBoostActive)
            {
                Audio.instance.playSound("SwapBall");
                StartCoroutine(SwitchBallC());

                if (PlayerPrefs.GetInt("SwitchBallFirstTime") == 0)
                {
                    PlayerPrefs.SetInt("SwitchBallFirstTime", 1);
                    SwitchBallFinger.SetActive(false);
                }
            }
        }
        public IEnumerator SwitchBallC()
        {
            // Stays true for the whole animation so SwitchBallOnClick cannot start an overlapping
            // swap.
            IsSwitchingBall = true;
            Vector3 WaitingBallScale = WaitingBall.transform.localScale;
            Vector3 ShootingBallScale = ShootingBall.transform.localScale;
            // The arc height is 30% of the slot gap. sin(t·π) is 0 at both ends and full at t =
            // 0.5, so over 0.2 seconds the shooting ball dips while the waiting ball rises.
            float MoveY = Vector3.Distance(WaitingBallPos.position, ShootingBallPos.position) * 0.3f;
            float time;
            float t;
            time = Time.time;
            t = 0;

            while (t < 1 && GameHandler.ShowVisual())
            {
                t = (Time.time - time) / 0.2f;
                Vector3 moveUp = (Vector3.up) * MoveY;
                Vector3 moveDown = (Vector3.down) * MoveY;
                Vector3 shootingBall = Vector3.Lerp(ShootingBallPos.position, WaitingBallPos.position, t);
                Vector3 waitingBall = Vector3.Lerp(WaitingBallPos.position, ShootingBallPos.position, t);
                shootingBall += moveDown * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
                waitingBall += moveUp * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);

                WaitingBall.transform.position = waitingBall;
                ShootingBall.transform.position = shootingBall;

                WaitingBall.transform.localScale = Vector3.Lerp(WaitingBallScale, ShootingBallScale, t);
                ShootingBall.transform.localScale = Vector3.Lerp(ShootingBallScale, WaitingBallScale, t);
                yield return null;
            }


            // The last frame may stop short of t = 1, and with visuals off no frame runs, so
            // positions and scales are snapped before the references swap.
            WaitingBall.transform.position = ShootingBallPos.position;
            ShootingBall.transform.position = WaitingBallPos.position;
            WaitingBall.transform.localScale = ShootingBallScale;
            ShootingBall.transform.localScale = WaitingBallScale;

            Ball BallTemp = ShootingBall;
            ShootingBall = WaitingBall;
            WaitingBall = BallTemp;
            IsSwitchingBall = false;
            ShootingBallChanged = true;
            yield break;
        }
       
        void CreateWaitingBall()
        {
            GameObject ball = Instantiate(ReferanceHandler.instance.BallPrefab);
            WaitingBall = ball.GetComponent<Ball>();
            ball.transform.position = WaitingBallPos.position;

            //Scalling
            float spriteSizex = ball.GetComponent<SpriteRenderer>().bounds.size.x;

            // Sets the sprite width to BallRadius times 0.8; a width of 2 with radius 1 multiplies
            // the scale by 0.4.
            ball.transform.localScale = ball.transform.localScale * (GameGrid.instance.BallRadius / spriteSizex) * WaitingBallSize;
            ball.SetActive(true);

            //Remove Collider
            ball.GetComponent<CircleCollider2D>().enabled = false;

            //Set Color
            ball.GetComponent<Ball>().SetTypes(GetRandomColorForBall(), 0, true);
        }
        public void CreateShootingBall()
        {
            // Rerolls the waiting ball if its color no longer has a positive count, before it is
            // promoted.
            RefreshBallsType();

            ShootingBall = WaitingBall;
            ShootingBall.transform.position = ShootingBallPos.position;
            //Scalling
            float spriteSizex = ShootingBall.GetComponent<SpriteRenderer>().bounds.size.x;
            // Bounds are measured at waiting size, so a width of 0.8R is multiplied by 1.25 to
            // reach R.
            ShootingBall.transform.localScale = ShootingBall.transform.localScale * (GameGrid.instance.BallRadius / spriteSizex);

            CreateWaitingBall();
            BallsAnimations.instance.AnimateShootinBallCreation();
            ShootingBallChanged = true;
        }
        public void ShowBallPath(ShootBallData data)
        {
            if (GameHandler.BotTest)
                return;

            if (ShootingBallChanged)
            {
                SetColorPath();
            }
            // Every call hides all dots and clears the list, so null just hides the path, and each
            // point re-fetches a dot from the pool.
            for (int i = 0; i < BallPathObjects.Count; i++)
            {
                BallPathObjects[i].gameObject.SetActive(false);
            }
            BallPathObjects.Clear();
            if (data == null)
                return;

            for (int i = 0; i < data.PathPoints.Count; i++)
            {
                if (BallPathObjects.Count <= i)
                {
                    GameObject pathDot = ReferanceHandler.Get(BallPathPrefab);
                    // The dot is activated at once because the pool returns inactive objects; a
                    // dot left inactive would be handed back again for the next point.
                    pathDot.SetActive(true);
                    pathDot.transform.SetParent(BallPathParent);
                    BallPathObjects.Add(pathDot.GetComponent<BallPathScript>());
                }
                BallPathObjects[i].transform.position = data.PathPoints[i];
                BallPathObjects[i].sprite.color = CurrentPathColor;
                BallPathObjects[i].SetIndex(i);
            }
        }

        int GetRandomColorForBall()
        {
            List<int> ColorKeys = new List<int>();
            foreach (int c in GameGrid.instance.ColorsCount.Keys)
            {
                if (GameGrid.instance.ColorsCount[c] > 0)
                {
                    ColorKeys.Add(c);
                }
            }

            int color = LastBallTypes[1];

            if (ColorKeys.Count > 0)
                color = ColorKeys[Random.Range(0, ColorKeys.Count)];

            // Rerolls only when the pick matches both previous colors, so two in a row are allowed
            // but not three. With history {3,3} a 3 is rerolled; with {2,3} it stands. If only one
            // color remains, it is kept.
            while (color == LastBallTypes[0] && (color == LastBallTypes[1] && ColorKeys.Count > 1))
            {
                color = ColorKeys[Random.Range(0, ColorKeys.Count)];
            }

            LastBallTypes[0] = LastBallTypes[1];
            LastBallTypes[1] = color;
            return color;
        }

        public void RefreshBallsType()
        {
            bool shouldRefreshWaitingBall = true;
            foreach (int c in GameGrid.instance.ColorsCount.Keys)
            {
                if (GameGrid.instance.ColorsCount[c] > 0)
                {
                    if(c == (int)WaitingBall.type)
                    {
                        shouldRefreshWaitingBall = false;
                    }
                }
            }
            if (shouldRefreshWaitingBall)
            {
                WaitingBall.SetTypes(GetRandomColorForBall(), 0, true);
            }
        }

        void SetColorPath()
        {
            // Cleared before the null check, so a missing ball is not retried until the next
            // change.
            ShootingBallChanged = false;

            if (ShootingBall == null)
                return;
            int x, y;
            x = (int)ShootingBall.BallSprite.sprite.rect.center.x;
            y = (int)ShootingBall.BallSprite.sprite.rect.center.y;

            // The tint is the pixel at the centre of the sprite's rect; Texture2D.GetPixel needs a
            // readable texture.
            CurrentPathColor = ShootingBall.BallSprite.sprite.texture.GetPixel(x, y);
        }
    }
}
