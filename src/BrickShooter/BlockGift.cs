/*
 * Block that grants a random bonus when destroyed. In Start it picks one of three gifts, and its
 * handler on the inherited OnExplode event either drops an extra projectile, shows an extra-move
 * effect or shows a double-damage effect, each of which reports to GameHandler. The base class
 * raises OnExplode before its bot check, so the bonus also applies for the bot; only the visual
 * objects are skipped.
 */
using UnityEngine;

namespace BrickShooter
{
    public class BlockGift : Block
    {
        public enum GiftType
        {
            DoubleDamage,
            Projectile2,
            ExtraMove
        }
        public GiftType giftType;

        void Start()
        {
            // Random.Range(0, 3) on ints gives 0, 1 or 2; the cast maps these to the enum members
            // in declaration order.
            giftType = (GiftType)Random.Range(0, 3);
        }

        protected override void OnEnable()
        {
            // base.OnExplode names the inherited event, which the handler method of the same name
            // is added to before the base class subscribes.
            base.OnExplode += OnExplode;
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            base.OnExplode -= OnExplode;
            base.OnDisable();
        }

        void OnExplode()
        {
            switch (giftType)
            {
                case GiftType.ExtraMove:
                    ShowExtraMove();
                    break;
                case GiftType.Projectile2:
                    DropProjectile2();
                    break;
                case GiftType.DoubleDamage:
                    ShowDoubleDamage();
                    break;
            }
        }
        void DropProjectile2()
        {
            // The projectile is instantiated fresh rather than pooled. It starts at the block's
            // position at the projectile Z, is registered with Shooter and GameHandler as in the
            // air, and is then dropped.
            GameObject ballObject = Instantiate(Shooter.instance.ProjectilePrefab2);
            Projectile NewProjectile = ballObject.GetComponent<Projectile>();

            NewProjectile.gameObject.SetActive(true);

            NewProjectile.transform.position = new Vector3(transform.position.x, transform.position.y, Projectile.Z);
            Shooter.instance.OnNewProjectile(NewProjectile);
            GameHandler.instance.OnProjectileInAir(NewProjectile);
            NewProjectile.inAir = true;
            NewProjectile.FallDown();
            NewProjectile.SetColorPath();
        }

        #region Gifts
        void ShowExtraMove()
        {
            if (!Bot.IsActive())
            {
                GameObject go = Instantiate(BrickShooterAssets.instance.ExtraMove);
                go.transform.position = transform.position;
                go.SetActive(true);
            }
            // GameHandler is notified even for the bot, so the extra move counts in bot play.
            GameHandler.instance.OnAddMoveGift();
        }
        void ShowDoubleDamage()
        {
            if (!Bot.IsActive())
            {
                GameObject go = Instantiate(BrickShooterAssets.instance.DoubleDamage);
                go.transform.position = transform.position;
                go.SetActive(true);
            }
            GameHandler.instance.OnDoubleDamageGift();
        }
        #endregion
    }
}
