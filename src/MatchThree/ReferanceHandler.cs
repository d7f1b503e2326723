/*
 * Holds one scene-wide set of sprites, colors and effect prefabs, reached through the static
 * instance, plus a pool of reusable copies for each prefab. Awake publishes the instance, may
 * overwrite MapPositioner.CurrentPathColor with a color sampled from a reference sprite, and
 * derives the board's checker and border colors from that path color. Get then hands out an
 * inactive pooled copy of a prefab, or instantiates a new one. Get works only after Awake has run,
 * because it goes through instance.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MatchThree
{
    public class ReferanceHandler : MonoBehaviour
    {
        public static ReferanceHandler instance;

        public Sprite[] Items;
        public Sprite RocketVert;
        public Sprite RocketHorz;

        public Sprite RocketVertFull;
        public Sprite RocketHorzFull;

        public Sprite Bomb;
        public Sprite ColorBomb;
        public Sprite ColorBottle;

        public Sprite Box;
        public Sprite Jelly;
        public Sprite JellyFrame;
        public Sprite Lock;
        public Sprite Ice;
        public Sprite IceBlock;
        public Sprite Cloud;
        public Sprite[] MissionKey;


        public Sprite Wand;
        public Sprite ColorBrush;
        public Sprite Hammer;

        public Sprite WhiteSquare;
        /// <summary>
        /// Awake rewrites indices 0 and 1, so the array needs at least two entries, and inspector
        /// values at those indices are replaced.
        /// </summary>
        public Color[] TileColors;
        public Color BoarderColor;

        public GameObject ItemExplodePartical;
        public GameObject BombExplodeParticle;
        public GameObject BombExplodeParticleBig;
        public GameObject Lightning;
        public GameObject LightningStarter;

        public GameObject VerticalRocketEffect;
        public GameObject HorizontalRocketEffect;
        public GameObject SmallSparklesEffect;

        public GameObject CurveSprite;
        public GameObject ScoreText;
        public Color[] TextColor;

        public Sprite EditorEmpty;

        public Sprite ColorReferance;

        /// <summary>
        /// Keyed by prefab, each list keeps every copy made from that prefab, whether active or
        /// not; a copy counts as free again once it is inactive.
        /// </summary>
        Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();


        void Awake()
        {
            instance = this;

            // When a reference sprite is set, the path color is the texture pixel at the center of
            // the sprite's rect; otherwise the current MapPositioner.CurrentPathColor is kept.
            if (ColorReferance != null)
                MapPositioner.CurrentPathColor = ColorReferance.texture.GetPixel((int)ColorReferance.rect.center.x, (int)ColorReferance.rect.center.y);

            // Multiplying a Color scales all four channels, alpha included: a path color of
            // (1,1,1,1) gives (0.8,0.8,0.8,0.8).
            TileColors[0] = MapPositioner.CurrentPathColor * 0.8f;

            TileColors[1].a = 0.8f;
            // The second checker color copies the first and only gets alpha 0.45, so the two
            // palettes differ only in transparency.
            TileColors[1] = TileColors[0];
            TileColors[1].a = 0.45f;

            // With TileColors[0] at (0.8,0.8,0.8,0.8), the border becomes (0.32,0.32,0.32), and
            // its alpha is then forced to 1.
            BoarderColor = TileColors[0] * 0.4f;
            BoarderColor.a = 1f;
        }

        public static GameObject Get(GameObject prefab)
        {
            return instance.internalGet(prefab);
        }

        GameObject internalGet(GameObject prefab)
        {
            if (!Pool.ContainsKey(prefab))
            {
                Pool.Add(prefab, new List<GameObject>());
            }

            // Walking backward lets destroyed (null) entries be removed without shifting indices
            // still to be visited; the last inactive copy in the list is returned first.
            for (int i = Pool[prefab].Count - 1; i >= 0; i--)
            {
                if (Pool[prefab][i] != null)
                {
                    if (!Pool[prefab][i].activeSelf)
                    {
                        return Pool[prefab][i];
                    }
                }
                else
                    Pool[prefab].Remove(Pool[prefab][i]);
            }

            // With no free copy left, a new one is made and tracked, so later calls can reuse it
            // once it is deactivated.
            GameObject created = GameObject.Instantiate(prefab);
            Pool[prefab].Add(created);
            return created;
        }
    }
}
