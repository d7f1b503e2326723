/*
 * Block that catches projectiles hitting it while it still has lives and the projectile's
 * StartDamage is 1, holding them in stoppedProjectiles. Held projectiles are dropped with FallDown
 * when GameHandler reports all balls returned or when this block explodes, and the list is then
 * emptied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickShooter
{
    public class BlockStopper : Block
    {
        public List<Projectile> stoppedProjectiles = new List<Projectile>();

        protected override void OnEnable()
        {
            GameHandler.instance.OnAllBallsReturnedEvent += ReleaseProjectiles;
            OnExplode += ReleaseProjectiles;
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            GameHandler.instance.OnAllBallsReturnedEvent -= ReleaseProjectiles;
            OnExplode -= ReleaseProjectiles;
            base.OnDisable();
        }

        public override void OnHit(int damage, Projectile projectile)
        {
            // The catch check runs before base.OnHit, so even the killing hit catches its
            // projectile, which the explode event then releases at once.
            if (lives > 0 && projectile != null &&  projectile.StartDamage == 1 )
            {
                StopProjectile(projectile);
            }

            base.OnHit(damage, projectile);
        }
        void StopProjectile(Projectile projectile)
        {
            stoppedProjectiles.Add(projectile);
            projectile.StopProjectile();
        }
        void ReleaseProjectiles()
        {
            for (int i = 0; i < stoppedProjectiles.Count; i++)
                stoppedProjectiles[i].FallDown();

            // Emptied after release so the same projectile is not dropped again on the next event.
            stoppedProjectiles.Clear();
        }
    }
}
