/*
 * Block that spawns an extra projectile at its position when it explodes. While the block is
 * enabled, CreateProjectile is hooked to OnExplode; it registers the new projectile with Shooter
 * and GameHandler, marks it as in the air and drops it.
 */
using UnityEngine;

namespace BrickShooter
{
    public class BlockProjectile : Block
    {
        protected override void OnEnable()
        {
            OnExplode += CreateProjectile;
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            OnExplode -= CreateProjectile;
            base.OnDisable();
        }

        void CreateProjectile()
        {
            GameObject ballObject = Instantiate(Shooter.instance.ProjectilePrefab);

            Projectile NewProjectile = ballObject.GetComponent<Projectile>();

            NewProjectile.gameObject.SetActive(true);

            NewProjectile.transform.position = new Vector3(transform.position.x, transform.position.y, Projectile.Z);
            Shooter.instance.OnNewProjectile(NewProjectile);
            GameHandler.instance.OnProjectileInAir(NewProjectile);
            NewProjectile.inAir = true;
            NewProjectile.FallDown();
            // Random.Range on ints picks a sprite index from 0 to 5.
            NewProjectile.SetSprite(Random.Range(0, 6));
        }
    }
}
