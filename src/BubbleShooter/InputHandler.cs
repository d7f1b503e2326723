/*
 * Turns left-mouse input into aiming and shooting for the player's current ball. Each frame Update
 * checks CantClick and converts the pointer to a world point at z 0. A press or drag builds a
 * ShootBallData path preview through RayStart; a release calls ShootBall, which sets BallShooted,
 * raises the shot event, traces the same path and passes it to GameHandler. RayStart traces the
 * path by recursive Physics2D raycasts in CalcRay, bouncing off wall layers and stopping at a
 * ball, the game-over line or the top cell row.
 */
using UnityEngine;




namespace BubbleShooter
{
    public class InputHandler : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it stays null until a component has woken, and the last one to
        /// wake replaces any earlier one.
        /// </summary>
        public static InputHandler instance;

        /// <summary>
        /// Recursion budget for CalcRay: RayStart sets it to 10 and each call subtracts one before
        /// casting, so a trace makes at most 9 raycasts.
        /// </summary>
        int mRecrusiveMaxCount;
        /// <summary>
        /// Set in ShootBall; nothing in this class sets it back to false, so input stays blocked
        /// until other code does.
        /// </summary>
        public bool BallShooted;

        /// <summary>
        /// Only updated when the aim is valid, so while the aim is invalid a held pointer
        /// recomputes every frame.
        /// </summary>
        Vector3 lastMousePosition;

        public InputHandler()
        {

        }

        void Awake()
        {
            instance = this;
        }
        

      

        public bool CantClick()
        {
            return BallShooted || GameHandler.BotTest || !GridMovement.instance.BallsReady || PanelController.instance.CurrentlyIn != null || PlayerHandler.instance.IsSwitchingBall;
        }

        void Update()
        {
            if (CantClick())
                return;


            Vector3 mousePosition = Input.mousePosition;
            // ScreenToWorldPoint needs a depth in front of the camera; z is then flattened to 0 so
            // the 2D raycasts start in the play plane.
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            // In the press frame only OnMouseDown runs; while held, the path is rebuilt only if
            // the pointer moved since the last valid aim.
            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else
            if (Input.GetMouseButton(0))
            {
                if (lastMousePosition != mousePosition)
                    OnMouseMoved(mousePosition);
            }
            else
            if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
        }


        void OnMouseDown(Vector3 mousePosition)
        {
            // A press previews the path at once, the same way a drag does.
            OnMouseMoved(mousePosition);
        }

        void OnMouseMoved(Vector3 mousePosition)
        {
            if (!CanShowAimAndShoot(mousePosition))
            {
                PlayerHandler.instance.ShowBallPath(null);
                return;
            }

            lastMousePosition = mousePosition;

            ShootBallData data = new ShootBallData();
            data.BallType = PlayerHandler.instance.ShootingBall.type;
            // The launch position is the first hit point, so the drawn path starts at the shooter.
            data.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);

            RayStart(mousePosition, data);
            data.AnalyzeData();

            PlayerHandler.instance.ShowBallPath(data);
        }

        void OnMouseUp(Vector3 mousePosition)
        {
            // Releasing below the lowest shoot height cancels the shot and only clears the
            // preview.
            if (!CanShowAimAndShoot(mousePosition))
            {
                PlayerHandler.instance.ShowBallPath(null);
                return;
            }

            ShootBall(mousePosition);
            // ShootBall has just shown the final path; this clears it again once the shot is under
            // way.
            PlayerHandler.instance.ShowBallPath(null);
        }

        bool CanShowAimAndShoot(Vector3 mousePosition)
        {
            if (BallShooted)
                return false;
            if (PlayerHandler.instance.IsSwitchingBall)
                return false;
            if (GameEvents.instance.IsGameOver)
                return false;
            // Rejects any pointer below the launch height, which would mean shooting sideways or
            // downward.
            if (mousePosition.y < GetLowestShootY())
                return false;

            return true;
        }


        public float GetLowestShootY()
        {
            // One ball radius above the launch point; for example, a launch y of -4 and a radius
            // of 0.5 give -3.5.
            return PlayerHandler.instance.ShootingBallPos.position.y + GameGrid.instance.BallRadius * 1;
        }

        public void ShootBall(Vector3 target)
        {
            // Set before anything else so that CantClick blocks input from the next frame on.
            BallShooted = true;

            GameEvents.instance.OnBallShooted(PlayerHandler.instance.ShootingBall);

            ShootBallData data = new ShootBallData();
            data.BallType = PlayerHandler.instance.ShootingBall.type;
            data.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);

            RayStart(target, data);
            data.AnalyzeData();

            PlayerHandler.instance.ShowBallPath(data);
            if (GameHandler.ShowVisual()){
                // Only a ball without a boost gets the trail, parented to it and placed 1 unit
                // along z and half a radius below its centre.
                if (PlayerHandler.instance.ShootingBall.boostType == BoostGui.BoostType.Non)
                {
                    PlayerHandler.instance.BallTrail.transform.SetParent(PlayerHandler.instance.ShootingBall.transform, false);
                    PlayerHandler.instance.BallTrail.transform.position = PlayerHandler.instance.ShootingBall.transform.position + Vector3.forward * 1 - Vector3.up * (GameGrid.instance.BallRadius * 0.5f);
                    PlayerHandler.instance.BallTrail.SetActive(true);
                    Audio.instance.playSound("ShootBall");
                }
                else
                {
                    Audio.instance.playSound("ShootBoost");
                }
            }
            GameHandler.instance.CalculateBallShootData(data, false);
        }


        public void RayStart(Vector3 target, ShootBallData data)
        {
            mRecrusiveMaxCount = 10;
            // The direction is not normalized; only its heading matters, because the raycast has
            // no distance limit.
            Vector3 direction = target - PlayerHandler.instance.ShootingBallPos.position;

            CalcRay(PlayerHandler.instance.ShootingBallPos.position, direction, null, data);
        }

        void CalcRay(Vector3 source, Vector3 direction, GameObject hiddenWall, ShootBallData data)
        {
            mRecrusiveMaxCount--;
            if (mRecrusiveMaxCount == 0)
            {
                if (hiddenWall != null)
                    hiddenWall.SetActive(true);
                return;
            }

            RaycastHit2D hit = Physics2D.Raycast(source, direction);

            if (hit.collider != null)
            {
                // For example, a direction of (1, 1) hitting a wall whose normal is (-1, 0)
                // reflects to (-1, 1).
                Vector3 newDir = Vector3.Reflect(direction, hit.normal);
                if (hiddenWall != null)
                    hiddenWall.SetActive(true);

                // The hit wall is switched off so the next ray, which starts exactly on its
                // surface, does not hit it again at once.
                if (hit.collider.gameObject.layer == 9 || hit.collider.gameObject.layer == 10)	// Wall
                {
                    data.HitPoints.Add(hit.point);
                    hiddenWall = hit.collider.gameObject;
                    hiddenWall.SetActive(false);
                    // A SuperBall path ends at the first wall instead of bouncing.
                    if (PlayerHandler.instance.ShootingBall.boostType != BoostGui.BoostType.SuperBall)
                        CalcRay(hit.point, newDir, hiddenWall, data);
                }
                else if (hit.collider.gameObject.layer == 11)	// GameOverLine
                {
                    if (hiddenWall != null)
                        hiddenWall.SetActive(true);
                    data.HitPoints.Add(hit.point);
                }
                else if (hit.collider.gameObject.layer == 12)	//Ball
                {
                    if (hiddenWall != null)
                        hiddenWall.SetActive(true);
                    data.HitPoints.Add(hit.point);
                    // The hit point is kept even if the collider has no Ball component; only
                    // BallsHitted is skipped.
                    Ball ball = hit.collider.gameObject.GetComponent<Ball>();
                    data.BallHitPosition = hit.point;
                    if (ball != null)
                        data.BallsHitted.Add(ball);

                }
                else if (hit.collider.gameObject.layer == 13)	// BallCell
                {
                    if (hiddenWall != null)
                        hiddenWall.SetActive(true);
                    data.HitPoints.Add(hit.point);
                    GridBallCell topCell = null;
                    float dis = float.MaxValue;
                    // The last index of column 0 is used as the top row for every column, and the
                    // nearest non-null cell in that row becomes TopCell.
                    int Y = GameGrid.instance.BallCellsGrid[0].Count -1;
                    for (int x = 0; x < GameGrid.instance.BallCellsGrid.Count; x++)
                    {
                        if (GameGrid.instance.BallCellsGrid[x][Y] == null)
                            continue;
                        float tempdis = Vector3.Distance(hit.point, GameGrid.instance.BallCellsGrid[x][Y].GetWorldPosition());
                        if (tempdis < dis)
                        {
                            dis = tempdis;
                            topCell = GameGrid.instance.BallCellsGrid[x][Y];
                        }
                    }
                    data.BallHitPosition = hit.point;
                    if (topCell != null)
                        data.TopCell = topCell;
                }
            }

            // Turns back on any wall switched off for this cast, including when the ray hit
            // nothing.
            if (hiddenWall != null)
                hiddenWall.SetActive(true);
        }
    }

}
