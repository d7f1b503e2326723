using UnityEngine;

namespace BrickShooter
{
    /// <summary>
    /// The game's effect prefabs, and a picture for each block type (for the builder's cells).
    /// </summary>
    public class BrickShooterAssets : MonoBehaviour
    {
        public static BrickShooterAssets instance;

        public GameObject SmallExplosion;
        public GameObject StarExplosion;
        public GameObject BombBoost;
        public GameObject BombExplosion;
        public GameObject LineExplosion;
        public GameObject ExtraMove;
        public GameObject DoubleDamage;

        /// <summary>
        /// Indexed by the block type's value.
        /// </summary>
        public Sprite[] BlockSprites;

        void Awake()
        {
            instance = this;
        }

        public Sprite GetSprite(Block.BlockType type)
        {
            return BlockSprites[(int)type];
        }
    }
}
