/*
 * Plays a rocket blast: two missile transforms start at the effect's center and fly apart in
 * opposite directions along one axis, and afterwards the object deactivates itself so the pool can
 * hand it out again. Awake sizes the effect to the board's tiles. OnEnable starts one coroutine
 * per missile each time the object is enabled. Partway through the flight a shared counter is
 * decremented once and the reference dropped, so whoever waits on it is released before the
 * animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MatchThree
{
    public class RocketEffect : MonoBehaviour
    {

        public bool Vertical;
        public float Speed;
        public float Range = 10;
        public Transform[] Missles;
        public CounterByReferance Counter;

        
        private void Awake()
        {
            // Sizes the whole effect so the first missile's sprite is 1.2 tiles wide: with a
            // 1-unit tile and a 0.5-unit sprite, the scale is 2.4.
            float scale = (Board.instance.GetWorldTileSize() * 1.2f) / Missles[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x;
            transform.localScale = Vector3.one * scale;
        }



        public void OnEnable()
        {
            if (Vertical)
            {
                Vector3 targetHalf1 = new Vector3(0, -Range, 0);
                Vector3 sourceHalf1 = new Vector3(0, 0, 0);
                StartCoroutine(Animate(Missles[0], targetHalf1, sourceHalf1));

                Vector3 targetHalf2 = new Vector3(0, Range, 0);
                Vector3 sourceHalf2 = new Vector3(0, 0, 0);
                StartCoroutine(Animate(Missles[1], targetHalf2, sourceHalf2));
            }
            else
            {
                Vector3 targetHalf1 = new Vector3(-Range, 0, 0);
                Vector3 sourceHalf1 = new Vector3(0, 0, 0);
                StartCoroutine(Animate(Missles[0], targetHalf1, sourceHalf1));

                Vector3 targetHalf2 = new Vector3(Range, 0, 0);
                Vector3 sourceHalf2 = new Vector3(0, 0, 0);
                StartCoroutine(Animate(Missles[1], targetHalf2, sourceHalf2));
            }
        }

        IEnumerator Animate(Transform missle, Vector3 target, Vector3 source)
        {
            float startTime = Time.time;
            float percent = 0;

            while(percent < 1)
            {
                // Speed acts as the flight duration in seconds. On the last frame percent can pass
                // 1, but Vector3.Lerp clamps it, so the missile stops exactly at its target.
                percent = (Time.time - startTime) / Speed;
                missle.localPosition = Vector3.Lerp(source, target, percent);

                // Both coroutines check the same Counter field. Whichever passes the halfway mark
                // first decrements it and nulls it, so each rocket lowers the counter by one, not
                // two.
                if(percent > 0.5 && Counter != null)
                {
                    Counter.counter--;
                    Counter = null;
                }

                yield return null;
            }

            yield return new WaitForSeconds(1);

            gameObject.SetActive(false);
        }
    }
}
