/*
 * Bomb and line blocks that, once their lives reach zero, deal 100000 damage to every other block
 * in a rectangle around them. The rectangle is destroyWidth by destroyHighet cells centred on this
 * block, widened by 0.4 of a cell on each side, and Board returns the blocks inside it. Unlike the
 * base block, every hit, the killing one included, goes through ShowHitNumber. The explosion
 * effect is chosen by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickShooter
{
    public class BlockExplode : Block
    {
        public int destroyWidth;
        public int destroyHighet;

        bool destroyed = false;
        /// <summary>
        /// The destroyed flag is set before neighbours are hit, so a chained blast that reaches
        /// this block again cannot start a second blast; such a hit is clamped to 0 damage.
        /// </summary>
        public override void OnHit(int damage, Projectile projectile)
        {
            damage = GameHandler.instance.GetAdjustedDamage(damage);
            damage = damage <= lives ? damage : lives;
            lives -= damage;
            ShowHitNumber(damage);
            if (lives <= 0 && !destroyed)
            {
                destroyed = true;
                Vector3 center = transform.position;
                // For example, with destroyWidth 3 and CellSize 1, the half-width is 1.5; adding
                // 0.4 reaches ±1.9 from the centre, which covers the three cell centres in the row
                // but not those at ±2.
                float widthOffset = destroyWidth * 0.5f * Board.instance.CellSize;
                float highetOffset = destroyHighet * 0.5f * Board.instance.CellSize;
                float correctionOffset = Board.instance.CellSize * 0.4f;
                float _left = center.x - widthOffset - correctionOffset;
                float _right = center.x + widthOffset + correctionOffset;
                float _up = center.y + highetOffset + correctionOffset;
                float _down = center.y - highetOffset - correctionOffset;

                List<Block> blocks = Board.instance.GetAreaBlocks(
                    new Vector2(_right, _up),
                    new Vector2(_left, _down));
                if (blocks.Count > 0)
                {
                    for (int i = 0; i < blocks.Count; i++)
                        if (blocks[i].transform != transform)
                            blocks[i].OnHit(100000, projectile);
                }
                ShowExplosion();
                DestroyBlock();
            }
        }

        protected override void ShowExplosion()
        {
            if (Bot.IsActive())
                return;
            Audio.instance.playSound("BlockBlast-Bomb");
            GameObject go = null;
            float zRot = 0;
            switch (type)
            {
                case BlockType.Area9:
                    go = BrickShooterAssets.instance.BombExplosion;
                    break;
                case BlockType.Vertical:
                    go = BrickShooterAssets.instance.LineExplosion;
                    zRot = 90;
                    break;
                case BlockType.Horizontal:
                    go = BrickShooterAssets.instance.LineExplosion;
                    zRot = 0;
                    break;
            }
            GameObject explosion = ReferanceHandler.Get(go);
            explosion.transform.position = transform.position;
            explosion.transform.eulerAngles = new Vector3(0, 0, zRot);
            explosion.SetActive(true);
        }
    }
}
