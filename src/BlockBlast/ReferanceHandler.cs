/*
 * Holds the scene's shared sprites, colors and effect prefabs behind a static instance, and reuses
 * instances of prefabs. Awake publishes the instance and derives tile and border colors from a
 * path color, so Get only works once Awake has run. Get hands back an inactive pooled copy if one
 * exists. The caller must activate it, or the same object comes back on the next call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BlockBlast {
	public class ReferanceHandler : MonoBehaviour {
		public static ReferanceHandler instance;

		public Sprite[] Items;
		public Sprite   RocketVert;
		public Sprite   RocketHorz;
		public Sprite   RocketVertFull;
		public Sprite   RocketHorzFull;
		public Sprite   Bomb;
		public Sprite   ColorBomb;
		public Sprite   ColorBottle;
		public Sprite   Box;
		public Sprite   Jelly;
		public Sprite   JellyFrame;
		public Sprite   Lock;
		public Sprite   Ice;
		public Sprite   IceBlock;
		public Sprite   Cloud;
		public Sprite[] MissionKey;

		// booster 
		public Sprite Wand;
		public Sprite ColorBrush;
		public Sprite Hammer;



		public Sprite WhiteSquare;

		// tiles and walls colors
		public Color[] TileColors;
		public Color BoarderColor;

		public GameObject ItemExplodePartical;
		public GameObject BombExplodeParticle;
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

		private Dictionary<GameObject , List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>> ();

		void Awake()
		{
			instance = this;

			if (ColorReferance != null)
				MapPositioner.CurrentPathColor = ColorReferance.texture.GetPixel ((int)ColorReferance.rect.center.x, (int)ColorReferance.rect.center.y);
			// TileColors needs at least two entries. The 0.8 factor also scales alpha, so an
			// opaque path color gives alpha 0.8.
			TileColors [0] = MapPositioner.CurrentPathColor * 0.8f;
			TileColors [1].a = 0.8f;
			TileColors [1] = TileColors [0];
			TileColors [1].a = .45f;

			// The border is 40% of the first tile color, with alpha reset to fully opaque.
			BoarderColor = TileColors [0] * .4f;
			BoarderColor.a = 1;
		}

		public static GameObject Get(GameObject prefab)
		{
			return instance.internalGet (prefab);
		}

		private GameObject internalGet(GameObject prefab)
		{
			if (!Pool.ContainsKey (prefab))
				Pool.Add (prefab , new List<GameObject>());

			// Walking backwards means that removing destroyed entries does not skip the next one.
			// The newest inactive copy wins.
			for (int i = Pool [prefab].Count - 1 ; i >= 0 ; i--) 
			{
				if (Pool [prefab][i] !=null)
				{
					if (!Pool [prefab][i].activeSelf)
					{
						return Pool [prefab][i];
					}
				}
				else
					Pool[prefab].Remove(Pool [prefab][i]);
			}
				
			// The pool grows only when no inactive copy is left. The new object is tracked and
			// returned in its prefab's active state.
			GameObject pooled = Instantiate(prefab);
			Pool [prefab].Add (pooled);
			return pooled;
		}


	}
}
