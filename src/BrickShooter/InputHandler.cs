using System.Linq;
using UnityEngine;

namespace BrickShooter
{
    /// <summary>
    /// Aims and fires: holding the mouse shows the balls' path, releasing fires the volley toward
    /// that point. With the Bomb boost selected, the release blasts there instead. Ignored while a
    /// panel is open, the board is moving in or the balls are out.
    /// </summary>
    public class InputHandler : MonoBehaviour
    {
        public static InputHandler instance;

        public LayerMask mask;

        Vector3 lastMousePosition;

        void Awake()
        {
            instance = this;
        }

        bool CantClick()
        {
            return !Board.instance.Finish || !Shooter.instance.CanShoot || PanelController.instance.CurrentlyIn != null;
        }

        void Update()
        {
            // The bot fires through OnMouseUp itself.
            if (Bot.IsActive() || CantClick())
                return;

            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseMoved(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                if (lastMousePosition != mousePosition)
                    OnMouseMoved(mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
        }

        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            if (BoostsHandler.instance.SelectedBoost == BoostsHandler.BoostType.Bomb || mousePosition.y < GetLowestShootY())
            {
                Shooter.instance.ShowBallPath(null);
                return;
            }

            ShootBallData data = new ShootBallData();
            RayStart(mousePosition, data);
            data.AnalyzeData();
            Shooter.instance.ShowBallPath(data);
        }

        public void OnMouseUp(Vector3 worldTarget)
        {
            Shooter.instance.ShowBallPath(null);
            if (CantClick())
                return;

            if (BoostsHandler.instance.SelectedBoost == BoostsHandler.BoostType.Bomb)
            {
                BoostsHandler.instance.BombBoost(worldTarget);
                return;
            }
            // Aiming is only allowed more than a cell above the launcher.
            if (worldTarget.y < GetLowestShootY())
                return;

            Shooter.instance.ShootProjectile(worldTarget - Shooter.instance.FirePos.position);
        }

        public float GetLowestShootY()
        {
            return Shooter.instance.FirePos.position.y + Board.instance.CellSize;
        }

        /// <summary>
        /// Follows the ball's way as Projectile does: from the launcher, bouncing off walls and
        /// blocks, up to the bottom or ten hits.
        /// </summary>
        void RayStart(Vector3 target, ShootBallData data)
        {
            Vector3 source = Shooter.instance.FirePos.position;
            Vector3 direction = target - source;
            Collider2D ignoreCollider = null;
            data.HitPoints.Add(source);

            for (int i = 0; i < 10; i++)
            {
                RaycastHit2D hit = Physics2D.RaycastAll(source, direction, 100f, mask).FirstOrDefault(h => h.collider != ignoreCollider);
                if (hit.collider == null)
                    return;

                data.HitPoints.Add(hit.point);
                if (hit.collider.gameObject.layer == 11)
                    return;

                ignoreCollider = hit.collider;
                source = hit.point;
                direction = Vector3.Reflect(direction, hit.normal);
            }
        }
    }
}
