/*
 * Slides a message in, holds it, then slides it out the far side and runs the caller's callback.
 * Show activates the GameObject and starts a coroutine that moves localPosition through four timed
 * lerps: a short pause, a slide and settle to the parent origin, a one-second hold, then an exit
 * mirrored across the origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    public class BeforeBoostsMessage : MonoBehaviour
    {
        
        public BeforeBoostsMessage()
        {
        }

        public void Show(Action cb)
        {
            gameObject.SetActive(true);

            StartCoroutine(ShowAndHide(cb: cb));
        }

        private IEnumerator ShowAndHide(System.Action cb)
        {
            // The object is already active during this pause, so it sits still at its starting
            // position first.
            yield return new WaitForSeconds(0.5f);

            var time = Time.time;
            var k = 0f;

            // a is read fresh on each run. The last phase ends at -a, its mirror through the
            // parent origin, so the next Show starts from there.
            var a = transform.localPosition;
            var b = new Vector3(10, 0, 0);

            float showDuration = 0.4f;
            float hideDuration = 0.1f;

            while (k < 1f)
            {
                // k is elapsed time over the phase duration, clamped to 1. For example, 0.2 s into
                // the 0.4 s phase gives k = 0.5. The loop exits only after a frame drawn at k = 1,
                // so each phase lands exactly on its end point.
                k = (Time.time - time) / showDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(a, b, k);
                yield return null;
            }

            time = Time.time;
            k = 0f;

            while (k < 1f)
            {
                k = (Time.time - time) / hideDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(b, Vector3.zero, k);
                yield return null;
            }

            yield return new WaitForSeconds(1);

            time = Time.time;
            k = 0f;

            while (k < 1f)
            {
                k = (Time.time - time) / hideDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(Vector3.zero, -b, k);
                yield return null;
            }

            time = Time.time;
            k = 0f;

            while (k < 1f)
            {
                k = (Time.time - time) / showDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(-b, -a, k);
                yield return null;
            }

            // Runs only once all four phases have finished.
            if (cb != null) cb();
        }
    }
}
