/*
 * Scales itself so its first missile sprite spans 1.2 board tiles. On every enable it flies two
 * missiles from the local origin in opposite directions along one axis, reaching Range after Speed
 * seconds. Halfway through a flight the shared counter is decremented once and the reference is
 * dropped, and a second after a flight ends the object deactivates itself.
 */
using UnityEngine;
using System.Collections;


namespace BlockBlast
{


    public class RocketEffect : MonoBehaviour
    {
        public bool Vertical;
        public float Speed;
        public Transform[] Missles;
        public float Range = 10f;
        public CounterByReferance Counter;

        void Awake ()
        {
            float currentTileSize = Board.instance.GetWorldTileSize ();
            // Divides 1.2 tiles by the sprite's world width: with a 0.5 tile and a 0.3-wide
            // sprite, the scale is 2.
            float effectSize = currentTileSize * 1.2f / Missles [0].GetComponentInChildren<SpriteRenderer> ().bounds.size.x;

            transform.localScale = Vector3.one * effectSize;
        }

        public void OnEnable ()
        {
            if (Vertical) {

                var targetDown = new Vector3 (0, -Range, 0);
                var sourceDown = Vector3.zero;
                StartCoroutine (Animate (Missles [0], targetDown, sourceDown));


                var targetUp = new Vector3 (0, Range, 0);
                var sourceUp = Vector3.zero;

                StartCoroutine (Animate (Missles [1], targetUp, sourceUp));
            } else {

                var targetLeft = new Vector3 (-Range, 0, 0);
                var sourceLeft = Vector3.zero;
                StartCoroutine (Animate (Missles [0], targetLeft, sourceLeft));

                var targetRight = new Vector3 (Range, 0, 0);
                var sourceRight = Vector3.zero;

                StartCoroutine (Animate (Missles [1], targetRight, sourceRight));

            }
        }




        IEnumerator Animate (Transform missle, Vector3 target, Vector3 source)
        {
            
            // Speed is the flight time, because elapsed over Speed runs from 0 to 1: with Speed
            // 0.4 the counter drops at 0.2 s, and the last frame stops just short of Range.
            for (float timer = Time.time; (Time.time - timer) / Speed < 1f; ) {
                var rocketRatio = (Time.time - timer) / Speed;
                missle.localPosition = Vector3.Lerp (source, target, rocketRatio);
                if (rocketRatio >= 0.5f) {
                    if (Counter != null) {
                        Counter.counter--;
                        Counter = null;
                    }
                }
                yield return null;

            }
            yield return new WaitForSeconds (1f);
            gameObject.SetActive (false);
        }
    }
}
