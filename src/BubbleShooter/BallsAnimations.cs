/*
 * Plays the board's short tweens as coroutines on one instance reached through the static field.
 * The tweens cover swapping the waiting ball into the shooting slot, flying a shot ball along its
 * bounce points, nudging hit balls outward and back, popping score text, and firing leftover balls
 * at the end of a level. Each loop measures progress from Time.time and yields once per frame, and
 * several stop early when GameHandler.ShowVisual() returns false. BallShootAnimating and
 * BallsHittedAnimating are public flags that other code can read to see whether shot or hit tweens
 * are still in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BubbleShooter
{
    public class BallsAnimations : MonoBehaviour
    {
        public bool BallShootAnimating;

        public bool BallsHittedAnimating;

        private int mLastColorIndex;

        /// <summary>
        /// Set in Awake to the instance that awoke last; ShootBallOnEndC also calls back through it
        /// to spawn score text.
        /// </summary>
        public static BallsAnimations instance;

        void Awake()
        {
            instance = this;
        }

        public void AnimateShootinBallCreation()
        {
            StartCoroutine(AnimateShootingBallCreationC());
        }

        /// <summary>
        /// Runs for 0.2 s. The shooting ball slides from the waiting slot to the shooting slot
        /// while growing from the waiting ball's scale to its own, and the waiting ball grows from
        /// zero back to its own scale. IsSwitchingBall stays true until the final values are
        /// applied.
        /// </summary>
        IEnumerator AnimateShootingBallCreationC()
        {
            PlayerHandler.instance.IsSwitchingBall = true;

            Vector3 sourceWaiting = PlayerHandler.instance.WaitingBall.transform.localScale;
            Vector3 sourceShooting = PlayerHandler.instance.ShootingBall.transform.localScale;

            float startTime = Time.time;
            float precent = 0;

            while (precent < 1 && GameHandler.ShowVisual()) {

                precent = (Time.time - startTime) / 0.2f;

                PlayerHandler.instance.ShootingBall.transform.position = Vector3.Lerp(PlayerHandler.instance.WaitingBallPos.position, PlayerHandler.instance.ShootingBallPos.position, precent);

                PlayerHandler.instance.ShootingBall.transform.localScale = Vector3.Lerp(sourceWaiting, sourceShooting, precent);
                PlayerHandler.instance.WaitingBall.transform.localScale = Vector3.Lerp(Vector3.zero, sourceWaiting, precent);

                yield return null;
            }

            // Snap to the exact end values, which also covers the case where ShowVisual ended the
            // loop before precent reached 1.
            PlayerHandler.instance.ShootingBall.transform.position = PlayerHandler.instance.ShootingBallPos.position;
            PlayerHandler.instance.WaitingBall.transform.position = PlayerHandler.instance.WaitingBallPos.position;

            PlayerHandler.instance.ShootingBall.transform.localScale = sourceShooting;
            PlayerHandler.instance.WaitingBall.transform.localScale = sourceWaiting;

            PlayerHandler.instance.IsSwitchingBall = false;
        }

        public void AnimateBallShoot(Ball ball,ShootBallData data,GridBallCell closestCell)
        {
            StartCoroutine(AnimateBallShootC(ball,data,closestCell));
        }

        /// <summary>
        /// Moves the ball across each pair of consecutive hit points at 20 world units per second,
        /// so a 4-unit segment takes 4 / 20 = 0.2 s.
        /// </summary>
        IEnumerator AnimateBallShootC(Ball ball, ShootBallData data, GridBallCell closestCell)
        {
            // Index of the last bounce point before any landing cell is appended; only the
            // SuperBall push below reads it.
            int lastPoint = data.HitPoints.Count - 1;

            bool isBoostBall = ball.boostType == BoostGui.BoostType.SuperBall;

            //Add last GridBallCell pos:
            if(closestCell != null && !isBoostBall)
            {
                data.HitPoints.Add(closestCell.GetWorldPosition());
            }

            //Animate shooting:
            for (int i = 0; i < data.HitPoints.Count-1; i++)
            {
                float startTime = Time.time;
                float precent = 0;

                Vector3 hitPoint1 = data.HitPoints[i];
                Vector3 hitPoint2 = data.HitPoints[i + 1];

                float distance = Vector3.Distance(hitPoint1, hitPoint2);

                while (precent < 1 && GameHandler.ShowVisual())
                {
                    precent = (Time.time - startTime) / (distance / 20f);
                    precent = precent > 1 ? 1 : precent;

                    ball.transform.localPosition = Vector3.Lerp(hitPoint1, hitPoint2, precent);

                    yield return null;
                }
            }

            BallShootAnimating = false;

            // A SuperBall keeps flying past its final point along the whole shot vector (last
            // minus first point, not normalised) for three times that vector, at the same 20
            // units/s, and then resolves itself through OnHit(null). Example: first point (0,0)
            // and last point (0,5) give pushEnd (0,20), which is 15 units and takes 0.75 s.
            if (isBoostBall) { 

                //Push ball back a little:
                float pushStartTime = Time.time;
                float pushPrecent = 0;

                Vector3 firstHitPoint = data.HitPoints[0];
                Vector3 lastHitPoint = data.HitPoints[lastPoint];
                Vector3 dir = lastHitPoint - firstHitPoint;

                Vector3 pushEnd = (lastHitPoint) + dir * 3;

                float pushDistance = Vector3.Distance(lastHitPoint, pushEnd);

                while (pushPrecent < 1 && GameHandler.ShowVisual())
                {
                    pushPrecent = (Time.time - pushStartTime) / (pushDistance / 20f);
                    pushPrecent = pushPrecent > 1 ? 1 : pushPrecent;

                    ball.transform.localPosition = Vector3.Lerp(lastHitPoint, pushEnd, pushPrecent);

                    yield return null;
                }

                bool ignore;

                ball.OnHit(null, out ignore);
            }
        }

        public void AnimateBallHit(List<Ball> balls, Vector3 center)
        {
            // With visuals off the method returns here, so BallsHittedAnimating is not set in that
            // case.
            if (!GameHandler.ShowVisual())
            {
                return;
            }

            BallsHittedAnimating = true;

            for (int i = 0; i < balls.Count; i++)
            {
                StartCoroutine(AnimateBallHitC(balls[i], center, () => { 

                    if (i == balls.Count)
                    {
                        BallsHittedAnimating = false;
                    }

                ; }));
            }
        }

        /// <summary>
        /// Pushes the ball away from center and back, 0.05 s each way, with quadratic easing (t =
        /// precent²). With BallRadius 0.5 and distance 0.5, newDistance = (1 − 0.5) × (0.5 × 0.3) =
        /// 0.075. A ball farther than one diameter gets a negative value and moves toward center
        /// instead.
        /// </summary>
        IEnumerator AnimateBallHitC(Ball ball ,Vector3 center, Action onFinish)
        {
            //Get towards:
            float startTime = Time.time;
            float precent = 0;

            Vector3 sourcePos = ball.transform.localPosition;

            float diameter = GameGrid.instance.BallRadius * 2;

            float distance = Vector3.Distance(sourcePos, center);

            float newDistance = (GameGrid.instance.BallRadius * 2 - distance) * ((distance / diameter)*0.3f);

            Vector3 dir = (center - sourcePos).normalized;

            Vector3 target = sourcePos - dir * newDistance;

            // The outward leg does not check ShowVisual, so it always reaches the full offset.
            // Only the return leg can be cut short.
            while (precent < 1)
            {
                precent = (Time.time - startTime) / 0.05f;

                precent = precent > 1 ? 1 : precent;

                float t = precent * precent;

                ball.transform.localPosition = Vector3.Lerp(sourcePos, target, t);

                yield return null;
            }

            startTime = Time.time;
            precent = 0;

            while (precent < 1 && GameHandler.ShowVisual())
            {
                precent = (Time.time - startTime) / 0.05f;

                precent = precent > 1 ? 1 : precent;

                float t = precent * precent;

                ball.transform.localPosition = Vector3.Lerp(target, sourcePos, t);

                yield return null;
            }

            if (onFinish != null)
            {
                onFinish();
            }
        }

        /// <summary>
        /// Takes an object from ReferanceHandler and parents it under the balls root without
        /// keeping its world position. It is then moved one unit along -Z, in local or world space
        /// depending on world.
        /// </summary>
        public void CreateAddScoreText(Vector3 position,int amount,bool world)
        {
            float size = 0.1f;

            GameObject textObj = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText);
            textObj.SetActive(true);

            textObj.transform.SetParent(GameGrid.instance.BallsParent, false);

            if (!world)
            {
                textObj.transform.localPosition = position = position - Vector3.forward;
            }
            else
            {
                textObj.transform.position = position = position - Vector3.forward;
            }

            textObj.transform.localScale = Vector3.one * size;

            TextMesh textMesh = textObj.GetComponent<TextMesh>();

            // The index advances before it is read and wraps on reaching the array length, so with
            // three colours the sequence is 1, 2, 0, 1 and so on.
            mLastColorIndex++;

            mLastColorIndex = mLastColorIndex != ReferanceHandler.instance.TextColor.Length ? mLastColorIndex : 0;

            textMesh.color = ReferanceHandler.instance.TextColor[mLastColorIndex];

            textMesh.text="+" + amount.ToString();

            StartCoroutine(CreateAddScoreTextC(textMesh));
        }

        /// <summary>
        /// Doubles the scale over 0.5 s and fades alpha to zero during the second half, then
        /// deactivates the object.
        /// </summary>
        IEnumerator CreateAddScoreTextC(TextMesh text)
        {
            Vector3 sourceSize = text.transform.localScale;

            Vector3 targetSize = sourceSize * 2;

            float startTime = Time.time;

            float precent = 0;

            Color sourceColor = text.color;
            Color targetColor = sourceColor;
            targetColor.a = 0;

            while (precent < 1)
            {
                precent = (Time.time - startTime) / 0.5f;

                text.transform.localScale = Vector3.Lerp(sourceSize, targetSize, precent);

                if (precent > 0.5f)
                {
                    text.color = Color.Lerp(sourceColor, targetColor, (precent - 0.5f) * 2);
                }

                yield return null;
            }

            text.gameObject.SetActive(false);
        }

        /// <summary>
        /// The delay grows with the number of moves already fired, which staggers the calls.
        /// maxMovesLeft 10 and movesLeft 7 give (10 − 7) × 0.05 = 0.15 s.
        /// </summary>
        public void ShootBallOnEnd(int movesLeft, Action onFinish, int maxMovesLeft)
        {
            StartCoroutine(ShootBallOnEndC((maxMovesLeft - movesLeft) * 0.05f, onFinish, movesLeft));
        }

        IEnumerator ShootBallOnEndC(float delay, Action onFinish, int movesLeft)
        {
            yield return new WaitForSeconds(delay);

            GameGui.instance.OnMovesChange(movesLeft);

            GameObject ball = UnityEngine.Object.Instantiate(ReferanceHandler.instance.BallPrefab);
            Ball ballCS = ball.GetComponent<Ball>();

            ball.transform.position = PlayerHandler.instance.ShootingBallPos.position;

            // Scales the new ball so its sprite width equals BallRadius. The collider is disabled
            // so the ball flies without touching the grid.
            float orignalSize = ball.GetComponent<SpriteRenderer>().bounds.size.x;

            ball.transform.localScale = ball.transform.localScale * (GameGrid.instance.BallRadius / orignalSize);

            ball.SetActive(true);

            ball.GetComponent<CircleCollider2D>().enabled = false;

            // Only colours still present on the board, with a count above zero in
            // ColorsCountPermenent, can be picked.
            List<int> availableColors = new List<int>();

            foreach (int type in GameGrid.instance.ColorsCountPermenent.Keys)
            {
                if (GameGrid.instance.ColorsCountPermenent[type] > 0)
                {
                    availableColors.Add(type);
                }
            }

            int randomType = availableColors[UnityEngine.Random.Range(0, availableColors.Count)];

            ballCS.SetTypes(randomType, 0,true);

            // Aims slightly off centre toward the lowest shootable height and travels 3 to 7 units
            // over 0.5 s, because integer Random.Range excludes its maximum.
            float aimX = UnityEngine.Random.Range(-0.3f, 0.3f);

            Vector3 source = ballCS.transform.position;
            Vector3 pos = new Vector3(aimX, InputHandler.instance.GetLowestShootY(), ballCS.transform.position.z);
            Vector3 dir = (pos-source).normalized;

            Vector3 target = source + dir*UnityEngine.Random.Range(3, 8);

            float startTime = Time.time;

            float precent = 0;

            while (precent < 1)
            {
                precent = (Time.time - startTime) / 0.5f;

                ballCS.transform.localPosition = Vector3.Lerp(source, target, precent);

                yield return null;
            }

            // Each leftover ball adds 200 to the score and shows that text at the world-space end
            // point. The ball is then destroyed and onFinish runs.
            GameEvents.instance.Score += 200;
            GameGui.instance.OnScoreChange(GameEvents.instance.Score);
            BallsAnimations.instance.CreateAddScoreText(target, 200,true);

            ballCS.ForceDestroy();

            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
