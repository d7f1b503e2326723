/*
 * Base brick on the board. It holds its lives, shows them in a pooled number label parented to
 * itself, and destroys itself once damage brings them to zero. SetUp must run after placement and
 * before FixedUpdate, because it fetches the label that FixedUpdate writes to and passes the grid
 * position to the BlockCollider. OnHit clamps the adjusted damage to the remaining lives, then
 * either explodes (raising OnExplode, playing effects, deactivating and notifying GameHandler and
 * Board) or shows a hit number. Blocks flagged IsMoving slide sideways each physics step between
 * the side objects Board reports, bouncing off them.
 */
using UnityEngine;

namespace BrickShooter
{
    public class Block : MonoBehaviour
    {
        /// <summary>
        /// BlockCollider reads this to shape the collider and treats Non as an absent neighbour;
        /// ShowExplosion uses it to pick the star effect for collect and gift blocks.
        /// </summary>
        public enum BlockType
        {
            Non,
            Block,
            Block2,
            Block2Spin,
            Triangle1,
            Triangle2,
            Triangle3,
            Triangle4,
            BlockProjectile,
            BlockCollect,
            Area9,
            Horizontal,
            Vertical,
            MoveBlock,
            BlockStop,
            BlockGift,
        }

        public bool IsMoving;
        public bool IsRotating;

        public Vector3 MoveSpeed;
        public Vector3 RotateSpeed;

        public BlockCollider blockCollider;
        public BlockType type;

        public int lives;

        public Transform FarLeft;
        public Transform FarRight;

        /// <summary>
        /// Local y offset of the lives label above the block's centre.
        /// </summary>
        public float TextHighet = 0.8f;

        TextNumber text;
        /// <summary>
        /// Time the last floating hit number appeared, used to allow at most one every 0.1 s.
        /// </summary>
        float lastTextTime = 0;

        /// <summary>
        /// Moving blocks subscribe so their cached side limits get cleared. IsMoving must not
        /// change while the block is enabled, or the unsubscribe in OnDisable will not match.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (IsMoving)
                Board.instance.OnBoardChange += OnChange;
        }
        protected virtual void OnDisable()
        {
            if (IsMoving)
                Board.instance.OnBoardChange -= OnChange;
        }

        public void SetUp(int x, int y)
        {
            // Takes a label from the pool keyed by the ScoreText prefab and parents it to the
            // block so it follows the block.
            text = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText).GetComponent<TextNumber>();
            text.gameObject.SetActive(true);
            text.SetText(lives.ToString());
            text.transform.SetParent(transform);
            text.transform.localPosition = new Vector3(0, TextHighet, 0);
            // Rescales the label so its world scale matches the prefab's despite this block's
            // scale. For example, if the prefab's world x is 1 and the label's is 0.5 under this
            // parent, the local scale is doubled.
            text.transform.localScale *= ReferanceHandler.instance.ScoreText.transform.lossyScale.x / text.transform.lossyScale.x;


            blockCollider.SetUp(x, y, type);


            if (IsMoving)
            {
                // Random.Range on ints excludes the upper bound, so this returns 0 or 1 and each
                // direction is equally likely.
                if (UnityEngine.Random.Range(0, 2) == 1)
                    left = false;
                else
                    left = true;
            }
        }

        #region ExplodeAction
        public event System.Action OnExplode;
        #endregion
        public virtual void OnHit(int damage, Projectile projectile)
        {
            damage = GameHandler.instance.GetAdjustedDamage(damage);

            // Clamp so lives never go negative; for example, 5 damage against 3 lives subtracts 3
            // and leaves 0.
            damage = damage <= lives ? damage : lives;
            lives -= damage;

            if (lives <= 0)
            {
                text.gameObject.SetActive(false);
                ShowExplosion();
                DestroyBlock();
            }
            else
            {
                ShowHitNumber(damage);
            }
        }
        /// <summary>
        /// Adds the damage to the score, refreshes the lives label and spawns a floating number at
        /// most once per 0.1 s; the bot skips all of this, the score included.
        /// </summary>
        protected void ShowHitNumber(int damage)
        {
            if (Bot.IsActive())
                return;

            GameHandler.instance.AddScore(damage);
            text.SetText(lives.ToString());

            if (Time.time - lastTextTime > 0.1f)
            {
                lastTextTime = Time.time;

                TextNumber ShowText = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText).GetComponent<TextNumber>();
                // Detached so the floating number stays where it was spawned instead of following
                // the block.
                ShowText.transform.SetParent(null);

                ShowText.gameObject.SetActive(true);
                ShowText.transform.position = transform.position + new Vector3(0, Board.instance.CellSize * 0.6f, 0);
                ShowText.ShowHit(damage.ToString());
            }
        }
        /// <summary>
        /// Makes later DestroyBlock calls do nothing, so GameHandler hears about each block only
        /// once.
        /// </summary>
        bool destroyOnce = false;
        protected void DestroyBlock()
        {
            if (!destroyOnce)
            {
                destroyOnce = true;
                GameHandler.instance.OnBlockDestroy(this);
                gameObject.SetActive(false);
                // Board is told after deactivation, so anything it recomputes already sees this
                // block as inactive.
                Board.instance.OnChange();
            }
        }

        protected virtual void ShowExplosion()
        {
            // OnExplode fires before the bot check, so subclass effects such as gifts and spawned
            // projectiles still run for the bot; only the sound and visuals are skipped.
            if (OnExplode != null)
                OnExplode();

            if (Bot.IsActive())
                return;

            string soundName = "Pop";
            GameObject go = BrickShooterAssets.instance.SmallExplosion;
            switch (type)
            {
                case BlockType.BlockCollect:
                case BlockType.BlockGift:
                    go = BrickShooterAssets.instance.StarExplosion;
                    soundName = "StarAchived";
                    break;

            }
            Audio.instance.playSound(soundName);
            // Explosion objects come from the same pool helper as the labels and are placed at the
            // block.
            GameObject explosion = ReferanceHandler.Get(go);
            explosion.transform.position = transform.position;
            explosion.SetActive(true);
        }


        #region Moving_and_Rotating
        public void FixedUpdate()
        {
            if (IsRotating)
                Rotating();
            if (IsMoving)
                Moving();

            // Resets the label's world rotation each step so it stays upright while the block
            // rotates; this needs SetUp to have assigned the label.
            text.transform.eulerAngles = Vector3.zero;
        }
        void Rotating()
        {
            transform.eulerAngles += RotateSpeed * Time.deltaTime;
        }

        public bool left;
        void Moving()
        {
            // Moves by MoveSpeed per second scaled by the fixed step, negated while heading left.
            transform.position += (left ? -1 : 1) * MoveSpeed * Time.fixedDeltaTime;

            // The side limits are fetched again every step, so the values OnChange clears are
            // replaced on the next step.
            Transform[] farSide = Board.instance.GetSidesBlocks(transform);
            FarLeft = farSide[0];
            FarRight = farSide[1];

            Block far;
            float extra;
            Vector3 v;
            //LEFT
            far = FarLeft.GetComponent<Block>();
            // Clearance from the limit is half a cell from a non-block object and a full cell from
            // another block, plus 0.01. For example, with CellSize 1 and a block at x 2 on the
            // left, this block turns once x falls below 3.01.
            extra = 0.5f;
            if (far != null)
                extra = 1;

            if (transform.position.x < FarLeft.position.x + Board.instance.CellSize * extra + 0.01f)
            {
                // A neighbouring block that is heading toward this one is turned away, so the two
                // separate.
                if (far != null && !far.left)
                    far.ChangeDirection();

                if (left)
                {
                    ChangeDirection();

                    // Snaps back onto the limit so the block does not overlap it; the block keeps
                    // its own y.
                    v = FarLeft.position;
                    v.x = v.x + (Board.instance.CellSize * extra + 0.01f);
                    v.y = transform.position.y;
                    transform.position = v;
                }
            }
            //RIGHT
            far = FarRight.GetComponent<Block>();
            extra = 0.5f;
            if (far != null)
                extra = 1;

            if (transform.position.x > FarRight.position.x - Board.instance.CellSize * extra - 0.01f)
            {
                // Mirror of the left check: a neighbour heading left toward this block is turned
                // around.
                if (far != null && far.left)
                    far.ChangeDirection();

                if (!left)
                {
                    ChangeDirection();

                    // Snaps to the right limit, minus the same clearance.
                    v = FarRight.position;
                    v.x = v.x - (Board.instance.CellSize * extra + 0.01f);
                    v.y = transform.position.y;
                    transform.position = v;
                }
            }
        }
        void ChangeDirection()
        {
            left = !left;
        }
        #endregion
        /// <summary>
        /// Clears the cached side limits when the board changes.
        /// </summary>
        void OnChange()
        {
            FarLeft = null;
            FarRight = null;
        }
    }
}
