/*
 * Holds scene-assigned prefabs, sprites and colors behind a static instance set in Awake, and
 * keeps a pool of spawned copies for each prefab. Get reuses an inactive copy before instantiating
 * a new one, so callers release an object by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferanceHandler : MonoBehaviour
{

    public static ReferanceHandler instance;
    public GameObject debugSprite;
    public GameObject BallPrefab;
    public GameObject FireballTrail;
    public GameObject BombTrail;
    public GameObject BallTrail;
    public GameObject BubbleExplode;
    public GameObject BombExplode;
    public GameObject FireballExplode;
    public Sprite EditorEmpty;

    public Sprite[] Balls;
    public Sprite BallBlock;
    public Sprite BallIce;
    public Sprite BallCream;
    public Sprite BallQuestion;
    public Sprite BallSpike;
    public Sprite BallFireball;
    public Sprite BallBomb;
    public GameObject ScoreText;
    public Color[] TextColor;
    public Sprite[] Star;


    //Boosts
    public Sprite BoostA;
    public Sprite BoostB;
    public Sprite BoostC;
    public Sprite Coin;
    public Sprite BoostPA;
    public Sprite BoostPB;
    public Sprite BoostPC;

    /// <summary>
    /// Keyed by prefab; each list holds every copy made from it, active or not.
    /// </summary>
    Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {
        instance = this;
    }

    public static GameObject Get(GameObject prefab)
    {
        return instance.internalGet(prefab);
    }

    private GameObject internalGet(GameObject prefab)
    {
        if (!Pool.ContainsKey(prefab))
        {
            Pool.Add(prefab, new List<GameObject>());
        }
        // The scan runs from the end so destroyed entries, which compare equal to null, can be
        // dropped without skipping items. The inactive copy found is returned still inactive.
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
            {
                Pool[prefab].Remove(Pool[prefab][i]);
            }
        }

        // When no copy is free, a new one joins the pool and is returned without being activated
        // here.
        GameObject copy = Instantiate(prefab);
        Pool[prefab].Add(copy);

        return copy;
    }
}
