/*
 * Slides the bubble grid up and down so its rows sit between the ceiling and the shooter, through
 * a static instance other scripts use. Create first drops the grid out of view, then
 * CalculateMovementDown picks a target offset and MoveGridC animates to it. At the end of each
 * move BallShooted is cleared. On the first finished move BallsReady is set and the pop prompt,
 * shown one second after Create, is hidden.
 */
using UnityEngine;
using System.Collections;

namespace BubbleShooter
{
    public class GridMovement : MonoBehaviour
    {
        public static GridMovement instance;

        public Transform TopEdge;           //ceiling bottom

        public Transform LowestEdge;        //background(green) top

        public bool BallsReady;			    //if the movement is done and ready to pop

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            float highestBod = GameGrid.instance.GetHighestBall().transform.position.y;
            float bottomEdge = LowestEdge.transform.position.y;

            float distance = highestBod - bottomEdge;

            // Lowers the grid by the gap between its highest ball and LowestEdge, plus three
            // radii, so the top row starts below that edge and then slides into view.
            transform.position -= new Vector3(0f, distance + (GameGrid.instance.BallRadius * 3), 0);
            
            CalculateMovementDown();

            Invoke("ShowPopBubbles", 1f);
        }

        void ShowPopBubbles()
        {
            if (!GameHandler.BotTest)
            {
                PanelController.instance.StartPlayPop.Show();
            }
        }

        public void CalculateMovementDown()
        {
            float playerPosY = PlayerHandler.instance.ShootingBallPos.position.y;

            float lastLineY = GameGrid.instance.GetLowsetBall() == null ? GameGrid.instance.TopBar.transform.position.y : GameGrid.instance.GetLowsetBall().transform.position.y;
            float firstLineY = GameGrid.instance.GetHighestBall() == null ? GameGrid.instance.TopBar.position.y : GameGrid.instance.GetHighestBall().transform.position.y;

            // Gap between the top row and a point 0.425 radii below the ceiling.
            float distanceFromTop = firstLineY - (TopEdge.transform.position.y - (GameGrid.instance.BallRadius *0.425f));

            // Gap between the bottom row and a margin of five radii above the shooting ball.
            float distanceAvailable = lastLineY - (playerPosY + GameGrid.instance.BallRadius * 5f);

            float moveAmount;

            // The smaller signed gap sets the distance. For example, gaps of 2 and 3 give 2, which
            // becomes -2 (down) when the top row is at or above the shooter.
            if (distanceFromTop < distanceAvailable)
            {       
                    moveAmount = distanceFromTop;

                if (firstLineY < playerPosY)
                {
                    moveAmount = Mathf.Abs(moveAmount);
                }
                else
                { 
                    moveAmount = -moveAmount;
                }              
            }
            else
            {               
                    moveAmount = distanceAvailable;

                if (lastLineY < playerPosY)
                {
                    moveAmount = Mathf.Abs(moveAmount);
                }
                else
                {
                    moveAmount = -moveAmount;
                }               
            }

            // Moves of 0.1 units or less are skipped, and shooting is unlocked at once.
            if (Mathf.Abs(moveAmount) > 0.1f) StartCoroutine(MoveGridC(moveAmount));

            else InputHandler.instance.BallShooted = false;
        }

        IEnumerator MoveGridC(float amount)
        {
            float startTime = Time.time;
            float lerpFraction = 0;
            float timeAmt;

            // Speed is 6 units per second, so a 3-unit move takes 0.5 seconds.
            timeAmt = Mathf.Abs(amount) / 6f;

            Vector3 start = transform.position;
            Vector3 end = start;
            end.y += amount;

            // When ShowVisual is false the loop stops early, and the position still snaps to the
            // end below.
            while (lerpFraction < 1 && GameHandler.ShowVisual())
            {
                lerpFraction = (Time.time - startTime) / timeAmt;
                lerpFraction = lerpFraction > 1f ? 1f : lerpFraction;

                transform.position = Vector3.Lerp(start, end, lerpFraction);
                yield return null;
            }

            transform.position = end;

            InputHandler.instance.BallShooted = false;

            if (!BallsReady)
            {
                   BallsReady = true;

                if (!GameHandler.BotTest)
                {
                    PanelController.instance.StartPlayPop.Hide();
                }
                
            }
        }

    }
}
